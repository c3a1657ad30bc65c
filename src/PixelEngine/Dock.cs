/*
 * Overlays its children on one rectangle: each visible child is given the dock's whole content
 * area at the same offset and alpha. The dock measures as large as its widest and its tallest
 * child, and stretches to fill its parent by default.
 */
namespace PixelEngine
{
    // Dock element
    // keep elements in the places they are added
    // overlay them.  So a center element would stay in the center.
    public class Dock : ListUIElement
    {

        public Dock()
        {
            HorizontalAlignment = EHorizontalAlignment.Stretch;
            VerticalAlignment = EVerticalAlignment.Stretch;
        }

        /// <summary>
        /// Width and height can come from different children: children of 30×10 and 20×40 measure
        /// 30×40. Hidden children are measured too, since there is no Visible check here.
        /// </summary>
        protected override void GetContentSize(out float width, out float height)
        {
            width = 0;
            height = 0;

            foreach (UIElement child in children)
            {
                float childWidth, childHeight;
                child.GetSize(out childWidth, out childHeight);
                if (childHeight > height)
                    height = childHeight;
                if (childWidth > width)
                    width = childWidth;
            }
        }

        public override void UpdateContentLayout()
        {
            foreach (UIElement child in children)
            {
                if (child.Visible)
                {
                    child.SetLayout(new UILayout(this.ContentLayout.Offset,
                                        this.ContentLayout.Width, this.ContentLayout.Height, this.ContentLayout.Alpha * base.alpha), this);
                }
            }
        }
    }
}
