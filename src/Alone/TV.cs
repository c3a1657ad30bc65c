/*
 * Models a TV whose on/off and broken state choose an animation and a looping sound. ResetTV is
 * where that state is applied. It pauses or stops the current sound, then plays static when
 * broken, or a randomly chosen channel different from the last one, or shows the Off frame when
 * off. Channel sounds are kept in a dictionary and resumed, so a channel continues where it
 * paused. Interact, TurnOn and AddedToGame all go through ResetTV, and Update sets the sound's
 * volume to Volume.
 */
using AdventureLib;
using Microsoft.Xna.Framework;
using PixelEngine;
using System;
using System.Collections.Generic;

namespace Alone
{
    public class TV : InteractableEntity
    {
        /// <summary>
        /// The three channel names are each added with the same value 1, and Choose draws from this
        /// shared bucket.
        /// </summary>
        static RandomBucket<string> channelBucket = new RandomBucket<string>(PixGame.Random).Add("TVNews", 1).Add("TVSitcom", 1)
            .Add("TVAd", 1);

        /// <summary>
        /// Set in the constructor, so it refers to the most recently built TV.
        /// </summary>
        public static TV Instance { get; private set; }

        /// <summary>
        /// Whether this TV is broken or not.
        /// </summary>
        public bool Broken { get; private set; }

        /// <summary>
        /// Dad.
        /// </summary>
        public Dad Dad { get; set; }

        private Dictionary<string, PixSoundInstance> channelSounds = new Dictionary<string, PixSoundInstance>();
        private PixSoundInstance tvSound;

        /// <summary>
        /// Whether the TV is turned on or off.
        /// </summary>
        public bool On { get; private set; }
        private string lastChannel;

        public override string ActionString
        {
            get
            {
                if (!On)
                    return "Turn TV On";
                else
                    return "Turn TV Off";
            }
        }

        public float LightLevel
        {
            get
            {
                if (!On)
                    return 0f;
                // The frame being shown sets the light: frame 0 gives 0, frame 1 gives 0.5, frame
                // 2 gives 1. Play cycles through all three; Broken uses only 0 and 1.
                int frame = Animation.CurrentSequence.Frames[Animation.CurrentFrame];
                if (frame == 1)
                    return 0.5f;//Half on
                else if (frame == 2)
                    return 1f;
                else
                    return 0f;
            }
        }

        public TV() : base()
        {
            Instance = this;
            Animation = new PixAnimation(PixGame.Instance.GetImage("TV"));
            Animation.AddSequence("Play", new int[] { 0, 2, 1, 2, 1, 2,
                0, 1, 2, 2, 1, 0, 2, 2, 2, 1, 0, 1, 1 }, 3f, true);
            Animation.AddSequence("Broken", new int[] { 0, 1, 1, 0, 1, 1, 0,
                1, 0, 0, 1, 0, 0, 1, 1, 1, 0, 0, 0, 1, 1 }, 6f, true);
            Animation.AddSequence("Off", new int[] { 0 }, 0f, false);
            Broken = false;
            // Starts On, but no sequence is played and no sound starts until ResetTV runs from
            // AddedToGame.
            On = true;
        }

        public override bool Interact(RoomObject entity)
        {
            On = !On;
            // Turning the TV off while Dad is awake sets his ChangeChannelSeconds to 0.8.
            if (!On && !Dad.Sleeping)
                Dad.ChangeChannelSeconds = 0.8f;

            // Passing true means every interaction ends with the click sound.
            ResetTV(true);
            return true;
        }

        /// <summary>
        /// Turns the TV on without playing a sound.
        /// </summary>
        public void TurnOn()
        {
            On = true;
            ResetTV(true);
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            //Replay TV sound
            ResetTV(false);
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            //Stop sound (a channel's only pauses, without resetting it to beginning)
            if (tvSound != null)
            {
                if (Broken)
                    tvSound.Stop();
                else
                    tvSound.Pause();
                tvSound = null;
            }
        }

        /// <summary>
        /// Break the TV.
        /// </summary>
        public void Break()
        {
            // Only sets the flag. The static sound and Broken sequence appear at the next ResetTV,
            // and only while the TV is On.
            Broken = true;
        }

        /// <summary>
        /// Placate the abused TV. >:(
        /// </summary>
        public void ResetTV(bool playSound)
        {
            if (tvSound != null)
            {
                // When Broken, the current sound is stopped and dropped; otherwise it is only
                // paused, and tvSound keeps pointing at it until it is replaced below.
                if (Broken)
                {
                    tvSound.Stop();
                    tvSound = null;
                }
                else
                    tvSound.Pause();
            }

            if (On)
            {
                if (Broken)
                {
                    tvSound = PixGame.Instance.StartSound("Static", true);
                    Animation.PlaySequence("Broken");
                }
                else
                {
                    Animation.PlaySequence("Play");
                    //Select a non-repeating channel
                    string channel;
                    // Keeps drawing until the channel differs from the last one, so the same
                    // channel never plays twice in a row.
                    do
                        channel = channelBucket.Choose();
                    while (channel == lastChannel);
                    lastChannel = channel;
                    // A channel heard before is resumed from where it paused; a new one is started
                    // looping and cached under its name.
                    if (channelSounds.ContainsKey(channel))
                    {
                        tvSound = channelSounds[channel];
                        tvSound.Resume();
                    }
                    else
                    {
                        tvSound = PixGame.Instance.StartSound(channel, true, 0);
                        channelSounds[channel] = tvSound;
                    }
                }
                if (tvSound != null)
                {
                    // The new sound starts silent, and the next Update raises it to Volume.
                    tvSound.SetVolume(0);
                }
            }
            else
                Animation.PlaySequence("Off");
            if (playSound)
                PlaySound("Click");
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (tvSound != null)
                tvSound.SetVolume(Volume);
        }
    }
}
