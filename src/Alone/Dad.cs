/*
 * A character who sits watching TV and, while awake, changes the channel at random intervals. Each
 * change plays the ChangeChannel animation, turns the TV on and refreshes the player's context.
 * Calling Sleep starts the Snoring sound and the Sleep pose. From then on, Update stops the
 * channel changes and emits Z particles at random instead. Sleeping depends only on whether a
 * sleep sound exists.
 */
using System;
using PixelEngine;
using Microsoft.Xna.Framework;
using AdventureLib;

namespace Alone
{
    public class Dad : Speaker
    {
        private PixSoundInstance sleepSound;
        public TV TV { get; set; }

        public float ChangeChannelSeconds { get; set; }

        /// <summary>
        /// Only Sleep assigns sleepSound in this class, so Sleeping turns true there.
        /// </summary>
        public bool Sleeping {  get { return sleepSound != null; } }

        private PixParticleSystem sleepParticleSystem;

        public override string LookAtString { 
            get 
            {
                // Howling is checked first, then Sleeping, and the TV text is the fallback.
                return MrPickles.Instance.Howling ? "He can sleep through anything!" : (Sleeping ? "Sleeping like a baby!" : "He watches such boring,\nnoisy shows. I wish he'd stop!");
            } 
        }

        public Dad()
        {
            this.Animation = new PixAnimation(PixelEngine.PixGame.Instance.GetImage("Dad"));
            this.Animation.AddSequence("Sit", new int[] { 0 }, 0, false);
            // Frame 1 then frame 0 over .4 × 6 = 2.4.
            this.Animation.AddSequence("ChangeChannel", new int[] { 1, 0 }, .4f * 6, false);
            this.Animation.AddSequence("Sleep", new int[] { 2 }, 0, false);

            // Integer math: at scale 8 this gives 8/2*8 = 32, and at scale 3 it gives 1*8 = 8.
            this.sleepParticleSystem = new PixParticleSystem(PixGame.Instance.GetImage("Z"), PixGame.PixelScale / 2 * 8, PixGame.PixelScale / 2 * 8, 10);
            this.sleepParticleSystem.AddParticleType("Z", new SimplePhysicsParticle() { Frames = new int[] { 0 }, Duration = 1f, DurationRand = .5f, DX = -PixGame.PixelScale * 5f, DY = -PixGame.PixelScale * 3f, VelocityRand = PixGame.PixelScale * 2f, Gravity = 0f, Fade = true });

            this.Name = "Dad";
            ChangeChannelSeconds = 5;
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            this.Animation.PlaySequence("Sit");
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            // The countdown keeps running while asleep; it simply goes unused.
            ChangeChannelSeconds -= secondsElapsed;
            if(sleepSound != null)
            {
                // The snore volume follows the speaker's Volume every frame.
                sleepSound.SetVolume(Volume);
            }
            if(Sleeping)
            {
                // A Z is emitted on frames where the random value is below .04. It starts just
                // right of and below the origin, slightly in front of Dad.
                if(PixGame.Random.Next() < .04f)
                {
                    sleepParticleSystem.Emit("Z", X + PixGame.PixelScale * 5, Y + (PixGame.PixelScale * 3), Depth - 0.01f);
                }
                sleepParticleSystem.Update(secondsElapsed);
            }
            else
            {
                if (ChangeChannelSeconds < 0)
                {
                    this.Animation.PlaySequence("ChangeChannel", 0, true);
                    this.TV.TurnOn();
                    InGame.Instance.Player.UpdateContext();

                    // The next change is scheduled 5 seconds plus five times the random value from
                    // now.
                    ChangeChannelSeconds = 5f + PixGame.Random.Next() * 5;

                }
            }
        }

        public override void Draw()
        {
            base.Draw();
            this.sleepParticleSystem.Draw();
        }

        public void Sleep()
        {
            // Assigning sleepSound switches Update from channel changes to Z particles.
            this.sleepSound = PixGame.Instance.StartSound("Snoring", true);
            this.sleepSound.SetVolume(Volume);
            this.Animation.PlaySequence("Sleep");
        }
    }
}
