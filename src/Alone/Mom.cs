/*
 * Defines two Mom characters. Mom talks on the phone, with a looping phone sound tied to her
 * presence in the game, until DrinkWine quiets her and sets Distracted. MomMeditating sits asleep
 * and, when her Awake sequence reaches the frame showing image 2, turns the phone dock music on.
 */
using PixelEngine;
using AdventureLib;

namespace Alone
{
    public class Mom:Speaker
    {
        public static Mom Instance { get; private set; }

        public Mom()
        {
            Instance = this;

            Animation = new PixAnimation(PixGame.Instance.GetImage("Mom"));

            Animation.AddSequence("Stand", new int[] { 0 }, 0);
            // The trailing true loops the sequence, so the call keeps playing until
            // DrinkWine replaces it.
            Animation.AddSequence("StandPhone", new int[] { 1, 2, 2, 1, 3, 1, 1, 2 }, 1.8f, true);
            Animation.AddSequence("DrinkWine", new int[] { 4, 5 }, .6f, true);
            Animation.AddSequence("EatIceCream", new int[] { 6, 7 }, .6f, true);

            Name = "Mom";

            Animation.PlaySequence("StandPhone");
        }

        public bool Distracted { get; private set; }

        public override string LookAtString
        {
            get
            {
                if (Distracted)
                    return "She's nice and quiet, now!";
                else
                    return "She's so loud when she\ntalks on the phone!";
            }
        }

        PixSoundInstance phoneSound;

        /// <summary>
        /// The sound starts only if she is still on the phone and none is already playing, so
        /// adding her again after DrinkWine stays quiet.
        /// </summary>
        public override void AddedToGame()
        {
            base.AddedToGame();

            if (!Distracted && phoneSound == null)
            {
                phoneSound = PixGame.Instance.StartSound("MomPhone", true);
                phoneSound.SetVolume(Volume);
            }
        }

        /// <summary>
        /// Stopping and clearing the handle lets a later AddedToGame start a fresh loop.
        /// </summary>
        public override void RemovedFromGame()
        {
            base.RemovedFromGame();

            if (phoneSound != null)
            {
                phoneSound.Stop();
                phoneSound = null;
            }
        }

        /// <summary>
        /// Stops the phone loop, picks ice cream over wine in kids-only mode and sets Distracted,
        /// which changes her look text.
        /// </summary>
        public void DrinkWine()
        {
            phoneSound.Stop();
            phoneSound = null;

            if (AloneGame.IsKidsOnly)
                Animation.PlaySequence("EatIceCream");
            else
                Animation.PlaySequence("DrinkWine");

            SayText("Thanks, honey!\nGo on upstairs if you like.", 3);
            Distracted = true;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Each frame copies her Volume into the loop so the call follows her loudness as it
            // changes.
            if (phoneSound != null)
                phoneSound.SetVolume(Volume);
        }
    }

    public class MomMeditating : Speaker
    {
        public static MomMeditating Instance { get; private set; }

        public MomMeditating()
        {
            Instance = this;

            Animation = new PixAnimation("MomMeditate");
            Animation.AddSequence("Asleep", new int[] { 0 }, 0);
            // SwitchMusic is passed as the Awake sequence's callback, and this sequence does not
            // loop.
            Animation.AddSequence("Awake", new int[] { 1, 1, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1 }, 1, false, SwitchMusic);

            Animation.PlaySequence("Asleep");

            Depth = .295f;

            Name = "Mom";

            LookAtString = "Mom likes to do her \"meditation\"\nbefore bed. I think she's just asleep...";
        }

        /// <summary>
        /// Acts only when the current frame shows image 2, which appears once in Awake, playing a
        /// sound and switching the PhoneDock music on.
        /// </summary>
        void SwitchMusic()
        {
            if (Animation.CurrentSequence.Frames[Animation.CurrentFrame] == 2)
            {
                PlaySound("DefaultItem");
                PhoneDock.Instance.MusicOn = true;
            }
        }
    }
}
