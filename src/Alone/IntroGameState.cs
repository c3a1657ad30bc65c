/*
 * Plays the intro scene: a school bus filling the screen, with kids and a girl at the window. The
 * bus shakes while its engine sound fades in with the picture, and a ScriptedSequence drives the
 * story. When the credits finish, the sequence switches to the InGame state. The constructor
 * builds the parts that persist: the sequence, the letterbox, the credits and a full-screen
 * Interrupt button that skips straight to InGame. Start rebuilds the bus scene on every entry, and
 * Stop clears it and stops any bus sound still playing.
 */
using Microsoft.Xna.Framework;
using System;
using PixelEngine;

namespace Alone
{
    public class IntroGameState : UIGameState
    {
        private ScriptedSequence introSequence;
        private PixDrawable schoolBus;
        private GirlOnBus girlOnBus;
        private PixSoundInstance busSound;
        private float desiredY;
        private float currentY;
        private FadeCredits introCredits;
        private PixText pressStartText;
        private bool pressStartVisible;

        private ScreenFade screenFade;
        private LetterBox letterBox;
        private Dock mainDock;

        PixPixelScene scene;

        /// <summary>
        /// Integer zoom read by BusTire, GirlOnBus and KidOnBus in their constructors. It must
        /// therefore be set here before any of them are built.
        /// </summary>
        public static int Scale { get; set; }

        public IntroGameState()
        {
            int imageWidth = PixGame.Instance.GetImage("Schoolbus").Width;
            // Rounds up so the bus is at least as wide as the screen. For example, a 1920-wide
            // screen and a 200-wide image give 9.6, so Scale is 10.
            Scale = (int)Math.Ceiling((float)PixGame.Instance.ScreenWidth / imageWidth);

            UpdateWhenPaused = false;
            DrawScene = true;

            scene = new PixPixelScene();

            mainDock = new Dock();
            Element = mainDock;

            letterBox = new LetterBox();
            mainDock.Children.Add(letterBox);

            //bus sequence
            introSequence = new ScriptedSequence();
            // Steps run in array order. The lambdas read fields such as screenFade and girlOnBus
            // when each step starts, so it is fine that those are assigned later in the
            // constructor or in Start.
            introSequence.Steps = new SequenceStep[]
            {
                //wait 10 seconds so the music can get going
                new SequenceStep
                {
                     // A ten-second opening step during which the picture fades in over two
                     // seconds.
                     StepLengthSeconds = 10,
                     StartAction = () => screenFade.FadeIn(2)
                },

                //start opening the window
                new SequenceStep
                {
                    StepLengthSeconds = 1,
                    StartAction = () => girlOnBus.Animation.PlaySequence("StartOpen"),
                },

                //open window
                new SequenceStep
                {
                    StepLengthSeconds = 3,
                    StartAction = () =>
                        {
                            girlOnBus.Animation.PlaySequence("EndOpen");
                            PixGame.Instance.PlaySound("OpenWindow");
                        }
                },

                //sigh
                new SequenceStep
                {
                     StepLengthSeconds = 3,
                     StartAction = () => girlOnBus.SayText("<sigh>", 2)
                },

                //fade out the screen
                new SequenceStep
                {
                    StepLengthSeconds = 1.5f,
                    StartAction = () =>
                    {
                        pressStartVisible = false;
                        scene.RemoveObject(pressStartText);
                        // The 1.5-second fade-out matches the step length.
                        screenFade.FadeOut(1.5f);
                    }
                },

                //bus stops
                new SequenceStep
                {
                    StepLengthSeconds = 5,
                    StartAction = () =>
                    {
                        // Nulling the handle makes Update and Stop skip the sound afterwards.
                        busSound.Stop();
                        busSound = null;
                        PixGame.Instance.PlaySound("BusStop");
                    }
                },

                //start credits
                new SequenceStep
                {
                     StartAction = () =>
                     {
                         // Stops the camera shake and the volume tracking in Update. The scene is
                         // then emptied except for introSequence itself, and the credits are
                         // added.
                         busRunning = false;
                         scene.RemoveAllObjectsExcept(introSequence);
                         // The credits step has no fixed length and ends only once introCredits
                         // reports Finished.
                         scene.AddObject(introCredits);
                     },
                     FinishCheck = (step) => introCredits.Finished
                },

                //start game
                new SequenceStep
                {
                    StartAction = () => PixGame.Instance.SetGameState("InGame")
                },
            };

            //start game from intro text
            pressStartText = new PixText(); 
            // The prompt text depends on the store type first, then on whether a controller is the
            // primary input.
            pressStartText.Text = AppStore.StoreType == EAppStore.Xbox ? "Press Menu to Start" : PixGame.InputManager.UseControllerAsPrimaryInput() ? "Press Start" : "Click to Start";
            // Centered horizontally at 60% of the screen height.
            pressStartText.X = (PixGame.Instance.ScreenWidth - pressStartText.Width) / 2;
            pressStartText.Y = PixGame.Instance.ScreenHeight * 0.6f;

            introCredits = new FadeCredits();
            introCredits.Credits = new string[] { "Quiet, Please!", "A Brarafen Software Game" };
            introCredits.Centered = true;

            // Full-screen Interrupt button. Update checks it every update and jumps to InGame when
            // it is clicked.
            mainDock.Children.Add(new TouchButton("Interrupt"){ HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch });

            screenFade = new ScreenFade(PixColor.Black, 0.01f);
        }

        /// <summary>
        /// Also reset to true in Start, so re-entering the intro restarts the shake.
        /// </summary>
        private bool busRunning = true;

        public override void Start()
        {
            base.Start();

            pressStartVisible = false;

            // Pushed here and popped in Stop, so each Start must be matched by a Stop.
            PixGame.Instance.PushScene(scene);

            schoolBus = new PixDrawable();
            schoolBus.Image = PixGame.Instance.GetImage("Schoolbus");
            schoolBus.Depth = 0.6f;
            schoolBus.Scale = Scale;

            //center on screen
            float x = (PixGame.Instance.ScreenWidth - schoolBus.Width) / 2;
            float y = (PixGame.Instance.ScreenHeight - schoolBus.Height) / 2;
            schoolBus.X = x;
            schoolBus.Y = y;

            //game start
            PixGame.Instance.BackgroundColor = PixColor.Black;

            scene.AddObject(screenFade);

            scene.AddObject(schoolBus);

            //wheel
            BusTire tire = new BusTire();
            tire.X = x + Scale * 23;
            tire.Y = y + Scale * 63;
            scene.AddObject(tire);

            tire = new BusTire();
            tire.X = x + Scale * 117;
            tire.Y = y + Scale * 63;
            scene.AddObject(tire);

            // The loop starts silent. Update sets its volume to screenFade.CurrentValue, so the
            // sound rises and falls with the fade.
            busSound = PixGame.Instance.StartSound("Bus", loop: true, 0);
            busSound.SetVolume(0);

            //shake bus
            desiredY = 0;

            //girl on bus
            girlOnBus = new GirlOnBus();
            girlOnBus.X = x + Scale * 63;
            girlOnBus.Y = y + Scale * 14;
            girlOnBus.Animation.PlaySequence("Sit");
            scene.AddObject(girlOnBus);

            //kids
            KidOnBus kid = new KidOnBus();
            kid.X = x + Scale * -3;
            kid.Y = y + Scale * 14;
            kid.Animation.PlaySequence("Kid0");
            scene.AddObject(kid);

            kid = new KidOnBus();
            kid.X = x + Scale * 19;
            kid.Y = y + Scale * 14;
            kid.Animation.PlaySequence("Kid1");
            scene.AddObject(kid);

            kid = new KidOnBus();
            kid.X = x + Scale * 41;
            kid.Y = y + Scale * 14;
            kid.Animation.PlaySequence("Kid2");
            scene.AddObject(kid);

            kid = new KidOnBus();
            kid.X = x + Scale * 85;
            kid.Y = y + Scale * 14;
            kid.Animation.PlaySequence("Kid3");
            scene.AddObject(kid);

            kid = new KidOnBus();
            kid.X = x + Scale * 107;
            kid.Y = y + Scale * 14;
            kid.Animation.PlaySequence("Kid4");
            scene.AddObject(kid);

            kid = new KidOnBus();
            kid.X = x + Scale * 129;
            kid.Y = y + Scale * 14;
            kid.Animation.PlaySequence("Kid5");
            scene.AddObject(kid);

            // Initial shake height uses Scale * 2, while later targets in Update use PixelScale *
            // 2.
            currentY = PixGame.Random.Next() * Scale * 2;
            busRunning = true;

            // Limits the visible area to the bus rectangle, trimmed Scale * 2 pixels at the
            // bottom.
            letterBox.SetVisibleArea(new Rectangle(
                (PixGame.Instance.ScreenWidth - (int)schoolBus.Width) / 2,
                (PixGame.Instance.ScreenHeight - (int)schoolBus.Height) / 2,
                (int)schoolBus.Width,
                (int)schoolBus.Height - Scale * 2));

            // The sequence is added to the scene before it starts, and the credits step keeps it
            // there while the rest is removed.
            scene.AddObject(introSequence);

            introSequence.Start();
        }

        public override void Stop()
        {
            base.Stop();

            scene.RemoveAllObjects();

            PixGame.Instance.PopScene();

            // Still set if the intro was interrupted before the bus-stop step cleared it.
            if (busSound != null)
            {
                busSound.Stop();
                busSound = null;
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // A click on Interrupt wins over the bus update for that frame.
            if (PixGame.InputManager.WasClicked("Interrupt", this))
            {
                PixGame.Instance.SetGameState("InGame");
            }
            else
            {
                if (busRunning)
                {
                    if (busSound != null)
                        busSound.SetVolume(screenFade.CurrentValue);

                    // Only occasionally picks a new shake target, so the bus drifts toward one
                    // height for a while.
                    if (PixGame.Random.Next() < 0.05f)
                        desiredY = PixGame.Random.Next() * PixGame.PixelScale * 2;

                    // Eases 4% of the way toward desiredY on each update, not per second. Starting
                    // at 0 with a target of 10, it moves to 0.4, then 0.784.
                    currentY = PixUtil.Lerp(currentY, desiredY, 0.04f);
                    // The camera takes the height cut to an int, so the scene moves in whole
                    // units.
                    PixGame2D.Instance.CameraY = (int)currentY;
                }
            }
        }
    }
}
