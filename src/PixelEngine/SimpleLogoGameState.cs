using System.Xml.Serialization;

namespace PixelEngine
{
    /// <summary>
    /// A game state for showing a game's logo screen
    /// Logo splash. It fades in, holds, fades out, waits delaySecs, then moves to
    /// followGameState. A "Continue" tap skips straight to the next state.
    /// </summary>
    public class SimpleLogoGameState : UIGameState
    {
        private Dock mainDock;
        private ImageElement logoImage;
        private bool doDispose;

        private string imageName;
        private float fadeInSecs, displaySecs, fadeOutSecs;
        private float delaySecs;

        private float secsSoFar;
        private bool fadingIn, fadingOut;

        private PixColor backgroundColor;
        private PixColor fadeColor;

        /// <summary>
        /// Creates a logo game state
        /// </summary>
        /// <param name="followGameState">the game state to transition to after the logo screen</param>
        /// <param name="imageName">the image to display</param>
        /// <param name="imageScale">the size of the image, 1 is real size</param>
        /// <param name="backgroundColor">the background color for the logo screen</param>
        /// <param name="fadeColor">the color to fade in/out of</param>
        /// <param name="fadeInSecs">the amount of seconds to fade in the game</param>
        /// <param name="displaySecs">the amount of seconds to simply display the logo</param>
        /// <param name="fadeOutSecs">the amount of seconds to fade out the game</param>
        /// <param name="delaySecs">the amount of seconds to delay after the fade, before transitioning</param>
        public SimpleLogoGameState(string followGameState, string imageName, float imageScale, PixColor backgroundColor, PixColor fadeColor, float fadeInSecs, float displaySecs, float fadeOutSecs, float delaySecs)
        {
            this.followGameState = followGameState;
            this.imageName = imageName;
            this.fadeInSecs = fadeInSecs;
            this.displaySecs = displaySecs;
            this.fadeOutSecs = fadeOutSecs;
            this.delaySecs = delaySecs;
            this.backgroundColor = backgroundColor;
            this.fadeColor = fadeColor;
            mainDock = new Dock();
            Element = mainDock;

            logoImage = new ImageElement() { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, Scale = imageScale };

            // Order of children: a full-screen continue button at the bottom, the logo, and the
            // fade overlay on top, so the overlay can hide the logo.
            mainDock.Children.Add(new TouchButton("Continue") { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch });
            mainDock.Children.Add(logoImage);
            // The overlay is drawn in fadeColor. Its Alpha is set to 1 - alpha, so it hides the
            // logo fully when alpha is 0.
            mainDock.Children.Add(fadeOverlay = new UIElement() { BackgroundColor = fadeColor, HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch });

        }
        public override void Start()
        {
            base.Start();
            mainDock.BackgroundColor = backgroundColor;

            var image = PixGame.Instance.GetImage(imageName);

            // Images the game did not already have are loaded here and marked with doDispose.
            if (image == null)
            {
                image = PixGame.Instance.AddImage(imageName);
                doDispose = true;
            }

            logoImage.Image = image;

            // The fade restarts each time the state starts.
            alpha = 0;
            secsSoFar = 0;
            fadingIn = true;
            fadingOut = false;
        }

        private float alpha;
        private string followGameState;
        UIElement fadeOverlay;

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (PixGame.InputManager.WasClicked("Continue"))
            {
                PixGame.Instance.SetGameState(followGameState);
            }
            else
            {
                secsSoFar += secondsElapsed;

                if (fadingIn == true)
                {
                    // The fade-in phase ends on the first frame past fadeInSecs. The timer is
                    // reset so that the hold phase counts from 0.
                    if (secsSoFar > fadeInSecs)
                    {
                        secsSoFar = 0;
                        fadingIn = false;
                    }
                    else
                    {
                        // Linear ramp. For example, 0.5 s into a 2 s fade gives alpha 0.25. A
                        // fadeInSecs of 0 is never divided by, because 0 < secsSoFar ends the
                        // phase first.
                        alpha = secsSoFar / fadeInSecs;
                    }
                }
                else if (fadingOut == true)
                {
                    // The fade-out and the delay share one timer. The alpha reaches 0 at
                    // fadeOutSecs and then stays there, through the clamp, during the delay.
                    if (secsSoFar > fadeOutSecs + delaySecs)
                    {
                        PixGame.Instance.SetGameState(followGameState);
                    }
                    else
                    {
                        // Saturate clamps the value to 0..1, so alpha stays at 0 after the
                        // fade-out ends.
                        alpha = 1 - PixUtil.Saturate(secsSoFar / fadeOutSecs);
                    }
                }
                else
                {
                    alpha = 1;

                    // The hold phase lasts displaySecs and then starts the fade-out with the timer
                    // reset.
                    if (secsSoFar > displaySecs)
                    {
                        secsSoFar = 0;
                        fadingOut = true;
                    }
                }

                fadeOverlay.Alpha = 1 - alpha;
            }
        }

        public override void Stop()
        {
            base.Stop();
        }
    }
}
