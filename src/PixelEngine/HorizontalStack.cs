/*
 * Lays out visible children from left to right with ChildSpacing between neighbours, and gives
 * each the stack's full content height. Measurement sums the children's widths. Layout then gives
 * the leftover width to children that are Greedy or horizontally stretched or, with
 * ChildrenEqualSize, splits the whole width evenly. Hidden children are skipped and get no layout.
 */
using Android.Util;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class HorizontalStack : ListUIElement
    {
        public HorizontalStack()
        {
        }

        protected override void GetContentSize(out float width, out float height)
        {
            width = 0;
            height = 0;
            // FindLastIndex gives -1 when no child is visible, and then no spacing is added.
            // Example: widths 10, 20 and 30 with spacing 5 measure 10+5+20+5+30 = 70.
            int lastVisible = children.FindLastIndex(c => c.Visible);

            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];

                if (child.Visible)
                {
                    float childWidth, childHeight;
                    child.GetSize(out childWidth, out childHeight);

                    if (childHeight > height)
                        height = childHeight;

                    width += childWidth;
                    if (i < lastVisible)
                        width += ChildSpacing;
                }
            }
        }

        public override void UpdateContentLayout()
        {
            float allChildrenWidth = 0;
            // Counts the children that share the leftover width: every visible child under
            // ChildrenEqualSize, otherwise only Greedy or Stretch ones.
            int numExpand = 0;
            int lastVisible = children.FindLastIndex(c => c.Visible);

            // calc widths
            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];
                if (child.Visible)
                {
                    float childWidth, childHeight;
                    child.GetSize(out childWidth, out childHeight);
                    allChildrenWidth += childWidth;
                    if (i < lastVisible)
                        allChildrenWidth += ChildSpacing;
                    if (ChildrenEqualSize || child.Greedy || child.HorizontalAlignment == EHorizontalAlignment.Stretch)
                        numExpand++;
                }
            }

            // Example: content width 200, a stretched child of 40, a fixed one of 60 and spacing
            // 10 give (200 - 110) / 1 = 90 extra, so the stretched child gets 130. A narrower area
            // makes this negative and shrinks the expanding children. With numExpand 0 the float
            // division gives infinity or NaN, but then no child reads it.
            float unaccountedWidth = (this.ContentLayout.Width - allChildrenWidth) / numExpand;

            float width = 0;
            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];
                if (child.Visible)
                {
                    // Every visible child gets an equal share of the width left after the spacing,
                    // ignoring its measured size.
                    if (ChildrenEqualSize)
                    {
                        // Example: width 100, three visible children and spacing 5 give (100 -
                        // 2*5) / 3 = 30 each, placed at x 0, 35 and 70.
                        float elementWidth = (this.ContentLayout.Width - (numExpand - 1) * ChildSpacing) / numExpand;
                        child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X + width, this.ContentLayout.Offset.Y),
                                            elementWidth, this.ContentLayout.Height, this.ContentLayout.Alpha * base.alpha), this);
                        width += elementWidth;
                    }
                    else
                    {
                        float childWidth, childHeight;
                        child.GetSize(out childWidth, out childHeight);
                        if (child.Greedy || child.HorizontalAlignment == EHorizontalAlignment.Stretch)
                        {
                            child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X + width, this.ContentLayout.Offset.Y),
                                            childWidth + unaccountedWidth, this.ContentLayout.Height, this.ContentLayout.Alpha * base.alpha), this);
                            width += childWidth + unaccountedWidth;
                        }
                        else
                        {
                            child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X + width, this.ContentLayout.Offset.Y),
                                                childWidth, this.ContentLayout.Height, this.ContentLayout.Alpha * base.alpha), this);
                            width += childWidth;
                        }
                    }
                    // Runs after either branch, so spacing follows every visible child except the
                    // last.
                    if (i < lastVisible)
                        width += ChildSpacing;
                }
            }
        }
    }
}
