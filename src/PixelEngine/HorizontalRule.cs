/*
 * Draws a filled rectangle over its laid-out area, stretching horizontally by default, with
 * Thickness as its measured height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    // A horizontal line
    public class HorizontalRule : UIElement
    {
        public PixColor Color { get; set; }
        public float Thickness { get; set; }

        public HorizontalRule()
        {
            HorizontalAlignment = EHorizontalAlignment.Stretch;
        }

        protected override void GetContentSize(out float width, out float height)
        {
            base.GetContentSize(out width, out height);
            // The base width is kept and only the height is replaced, so a Thickness of 0 measures
            // as zero height.
            height = Thickness;
        }

        public override void UpdateContentLayout()
        {
            base.UpdateContentLayout();
            // The rectangle is cached at layout time, truncating float coordinates to whole
            // pixels, and reused on every draw.
            drawRect = new Rectangle((int)ContentLayout.Offset.X, (int)ContentLayout.Offset.Y, (int)ContentLayout.Width, (int)ContentLayout.Height);
        }

        protected override void DrawContents()
        {
            base.DrawContents();

            float depth = 0.5f;
            PixGame.Instance.UIGraphicsContext.DrawRectangle(ref drawRect, depth, Color);
        }

        private Rectangle drawRect;
    }
}
