/*
 * Stacks visible children from top to bottom with ChildSpacing between them, and gives each the
 * stack's full content width. Measurement sums the heights and takes the widest child. Layout
 * gives leftover height to Greedy or vertically stretched children, or splits the whole height
 * evenly under ChildrenEqualSize. Hidden children are skipped and get no layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    // Vertical stack
    public class VerticalStack : ListUIElement
    {
        public VerticalStack()
        {
        }

        protected override void GetContentSize(out float width, out float height)
        {
            width = 0;
            height = 0;
            // This is -1 when no child is visible. Example: heights 10, 20 and 30 with spacing 5
            // measure 70.
            int lastVisible = children.FindLastIndex(c => c.Visible);

            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];

                if (child.Visible)
                {

                    float childWidth, childHeight;
                    child.GetSize(out childWidth, out childHeight);

                    if (childWidth > width)
                        width = childWidth;

                    height += childHeight;
                    // Spacing is added after every visible child except the last visible one.
                    if (i < lastVisible)
                        height += ChildSpacing;
                }
            }
        }

        public override void UpdateContentLayout()
        {
            float allChildrenHeight = 0;
            int numExpand = 0;
            int lastVisible = children.FindLastIndex(c => c.Visible);

            // calc heights
            for (int i=0; i<children.Count; i++)
            {
                UIElement child = children[i];
                if (child.Visible)
                {
                    float childWidth, childHeight;
                    child.GetSize(out childWidth, out childHeight);
                    allChildrenHeight += childHeight;
                    if (i < lastVisible)
                        allChildrenHeight += ChildSpacing;
                    // Every visible child counts under ChildrenEqualSize; otherwise only Greedy or
                    // Stretch children share the leftover height.
                    if (ChildrenEqualSize || child.Greedy || child.VerticalAlignment == EVerticalAlignment.Stretch)
                        numExpand++;
                }
            }

            // Example: content height 300, a stretched child of 50, a fixed one of 100 and spacing
            // 10 give (300 - 160) / 1 = 140. The stretched child gets 190 and the fixed one starts
            // at y 200. With numExpand 0 the quotient is infinite or NaN, but then no child reads
            // it.
            float unaccountedHeight = (this.ContentLayout.Height - allChildrenHeight) / numExpand;

            float height = 0;
            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];
                if (child.Visible)
                {
                    if (ChildrenEqualSize)
                    {
                        // Unlike the horizontal stack, spacing is neither subtracted here nor
                        // added after these slots. Example: height 90 with three children gives
                        // slots of 30 at y 0, 30 and 60.
                        float elementHeight = this.ContentLayout.Height / numExpand;
                        child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X, this.ContentLayout.Offset.Y + height),
                                            this.ContentLayout.Width, elementHeight, this.ContentLayout.Alpha * base.alpha), this);
                        height += elementHeight;
                    }
                    else
                    {
                        float childWidth, childHeight;
                        child.GetSize(out childWidth, out childHeight);
                        if (child.Greedy || child.VerticalAlignment == EVerticalAlignment.Stretch)
                        {
                            child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X, this.ContentLayout.Offset.Y + height),
                                            this.ContentLayout.Width, childHeight + unaccountedHeight, this.ContentLayout.Alpha * base.alpha), this);
                            height += childHeight + unaccountedHeight;
                        }
                        else
                        {
                            child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X, this.ContentLayout.Offset.Y + height),
                                                this.ContentLayout.Width, childHeight, this.ContentLayout.Alpha * base.alpha), this);
                            height += childHeight;
                        }
                        if (i < lastVisible)
                            height += ChildSpacing;
                    }
                }
            }
        }
    }
}
