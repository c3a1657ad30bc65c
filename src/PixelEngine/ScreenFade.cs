using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// Covers the screen, or DestRectangle, with FadeColor. CurrentValue is how much of the picture
    /// shows: 1 is clear and 0 is fully covered. FadeIn and FadeOut move it to 1 or 0 over the
    /// given seconds; zero seconds jumps there.
    /// </summary>
    public class ScreenFade : PixObject
    {
        private float targetValue;
        private float changePerSecond;

        public ScreenFade() : this(PixColor.Black, 1f)
        {
        }

        public ScreenFade(PixColor fadeColor, float startValue)
        {
            FadeColor = fadeColor;
            CurrentValue = startValue;
            targetValue = startValue;
            IsFullscreen = true;
        }

        public PixColor FadeColor { get; set; }
        public float CurrentValue { get; private set; }
        public bool IsFullscreen { get; set; }
        public Rectangle DestRectangle { get; set; }

        /// <summary>
        /// True while any of the cover shows.
        /// </summary>
        public bool Visible
        {
            get { return CurrentValue < 1f; }
        }

        public void FadeIn(float seconds)
        {
            FadeTo(1f, seconds);
        }

        public void FadeOut(float seconds)
        {
            FadeTo(0f, seconds);
        }

        private void FadeTo(float value, float seconds)
        {
            targetValue = value;
            if (seconds <= 0)
            {
                CurrentValue = value;
            }
            else
            {
                changePerSecond = 1f / seconds;
            }
        }

        public override void Update(float secondsElapsed)
        {
            if (CurrentValue < targetValue)
            {
                CurrentValue = System.Math.Min(targetValue, CurrentValue + changePerSecond * secondsElapsed);
            }
            else if (CurrentValue > targetValue)
            {
                CurrentValue = System.Math.Max(targetValue, CurrentValue - changePerSecond * secondsElapsed);
            }
        }

        /// <summary>
        /// Drawn in front of everything else in its scene.
        /// </summary>
        public override void Draw()
        {
            if (!Visible)
            {
                return;
            }

            var scene = (PixScene2D)Scene;
            Rectangle rect = DestRectangle;
            if (IsFullscreen)
            {
                rect = new Rectangle((int)scene.CameraX, (int)scene.CameraY, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
            }

            scene.DrawRectangle(ref rect, 0f, FadeColor.MultiplyAlpha(1f - CurrentValue));
        }
    }
}
