/*
 * Places its single child at the wrapper's content origin, shifted by XOffset and YOffset. The
 * child keeps the full content width and height and takes the combined alpha.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class AbsoluteElementWrapper : UIElementWrapper
    {
        public float XOffset { get; set; }
        public float YOffset { get; set; }

        /// <summary>
        /// Reports zero size, so with SizeToContent the base SetLayout keeps the layout it is
        /// given.
        /// </summary>
        protected override void GetContentSize(out float width, out float height)
        {
            width = 0;
            height = 0;
        }

        public override void UpdateContentLayout()
        {
            if (child != null && child.Visible)
            {
                child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X + XOffset, this.ContentLayout.Offset.Y + YOffset),
                                    this.ContentLayout.Width, this.ContentLayout.Height,
                                    this.ContentLayout.Alpha * base.alpha), this);
            }
        }
    }
}
