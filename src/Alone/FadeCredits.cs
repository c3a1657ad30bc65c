using PixelEngine;

namespace Alone
{
    /// <summary>
    /// Shows each line of Credits in turn, fading it in, holding it and fading it out, in the
    /// game's default font; Centered puts it in the middle of the screen, otherwise it sits at
    /// the lower left. Finished turns true after the last line. Adding it to a scene starts it
    /// over.
    /// </summary>
    public class FadeCredits : PixObject
    {
        private const float FadeSeconds = 1f;
        private const float HoldSeconds = 2f;

        private int creditIndex;
        private float creditSeconds;

        public string[] Credits;
        public bool Centered;
        public bool Finished;

        public override void AddedToGame()
        {
            base.AddedToGame();
            creditIndex = 0;
            creditSeconds = 0;
            Finished = Credits == null || Credits.Length == 0;
        }

        public override void Update(float secondsElapsed)
        {
            if (Finished)
            {
                return;
            }

            creditSeconds += secondsElapsed;
            if (creditSeconds >= FadeSeconds * 2 + HoldSeconds)
            {
                creditSeconds = 0;
                creditIndex++;
                Finished = creditIndex >= Credits.Length;
            }
        }

        public override void Draw()
        {
            if (Finished)
            {
                return;
            }

            float alpha = 1f;
            if (creditSeconds < FadeSeconds)
            {
                alpha = creditSeconds / FadeSeconds;
            }
            else if (creditSeconds > FadeSeconds + HoldSeconds)
            {
                alpha = (FadeSeconds * 2 + HoldSeconds - creditSeconds) / FadeSeconds;
            }

            var scene = (PixScene2D)Scene;
            PixFont font = PixGame.Instance.DefaultFont;
            string credit = Credits[creditIndex];
            float width;
            float height;
            font.MeasureString(credit, out width, out height);

            float margin = PixGame.PixelScale * 4;
            float x = Centered ? (PixGame.Instance.ScreenWidth - width) / 2 : margin;
            float y = Centered ? (PixGame.Instance.ScreenHeight - height) / 2 : PixGame.Instance.ScreenHeight - height - margin;
            scene.DrawText(credit, font, scene.CameraX + x, scene.CameraY + y, 0f, PixColor.White.MultiplyAlpha(alpha), 1f);
        }
    }
}
