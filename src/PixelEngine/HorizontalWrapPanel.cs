/*
 * Flows children from left to right and starts a new row when the next child would overflow. Every
 * row is as tall as the tallest child. Measurement wraps against the Width property and reports
 * that width, while layout wraps against the laid-out content width. Both count every child,
 * visible or not.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    // Horizontal wrapped list
    public class HorizontalWrapPanel : ListUIElement
    {
        public float RowSpacing { get; set; }

        public HorizontalWrapPanel()
        {
        }

        protected override void GetContentSize(out float width, out float height)
        {
            width = Width;
            height = 0;

            // Determine max row height
            float rowMaxHeight = 0;
            foreach (UIElement child in Children)
            {
                float childWidth, childHeight;
                child.GetSize(out childWidth, out childHeight);
                rowMaxHeight = Math.Max(rowMaxHeight, childHeight);
            }

            // Determine total height
            float rowWidth = 0;
            foreach (UIElement child in Children)
            {
                float childWidth, childHeight;
                child.GetSize(out childWidth, out childHeight);
                // The rowWidth > 0 test puts a child wider than the panel on its own row instead
                // of first adding an empty row. rowWidth already includes the spacing after the
                // previous child. Example: Width 100, children of 40 and spacing 10 give rows of
                // two (0+40 fits, 50+40 fits, 100+40 breaks).
                if (rowWidth > 0 && rowWidth + childWidth > Width)
                {
                    // break line
                    height += rowMaxHeight + RowSpacing;
                    rowWidth = 0;
                }
                rowWidth += childWidth + ChildSpacing;
            }
            // Closes the last row, so RowSpacing is counted after every row, the last included.
            height += rowMaxHeight + RowSpacing;
        }

        public override void UpdateContentLayout()
        {
            // Determine max row height
            float rowMaxHeight = 0;
            foreach (UIElement child in Children)
            {
                float childWidth, childHeight;
                child.GetSize(out childWidth, out childHeight);
                rowMaxHeight = Math.Max(rowMaxHeight, childHeight);
            }

            float height = 0;
            float rowWidth = 0;
            foreach (UIElement child in Children)
            {
                float childWidth, childHeight;
                child.GetSize(out childWidth, out childHeight);
                if (rowWidth > 0 && rowWidth + childWidth > ContentLayout.Width)
                {
                    height += rowMaxHeight + RowSpacing;
                    rowWidth = 0;
                }
                // Each child gets its measured width but the shared row height rowMaxHeight.
                child.SetLayout(new UILayout(new Vector2(ContentLayout.Offset.X + rowWidth, ContentLayout.Offset.Y + height), childWidth, rowMaxHeight, ContentLayout.Alpha * alpha), this);
                rowWidth += childWidth + ChildSpacing;
            }
        }
    }
}
