/*
 * Defines a context menu whose items close it when chosen, and a wrapper that places a popup at an
 * anchor point. The wrapper sets its padding from the anchor and shifts its content left or up
 * when it would run past the layout's right or bottom edge. The wrapper also closes the current
 * popup game state's top popup on an invalid touch, or on a release outside its child's content.
 */
using System.Collections.Generic;

namespace PixelEngine
{
    public class ContextMenuItem : GameMenuItem
    {
        public ContextMenuItem()
        {
            // Choosing an item exits the menu; PopupGameState.ShowContextUI sets the menu's
            // ExitAction to ClosePopup.
            ExitOnSelect = true;
        }
    }
    public class ContextUIElementWrapper : UIElementWrapper
    {
        Microsoft.Xna.Framework.Vector2 anchorPoint;

        public ContextUIElementWrapper(Microsoft.Xna.Framework.Vector2 point)
        {
            HorizontalAlignment = EHorizontalAlignment.Absolute;
            VerticalAlignment = EVerticalAlignment.Absolute;
            anchorPoint = point;

        }

        public override void SetLayout(UILayout layout, UIElement parent)
        {
            // The padding is the anchor's offset from the layout origin.
            HorizontalPadding = anchorPoint.X - layout.Offset.X;
            VerticalPadding = anchorPoint.Y - layout.Offset.Y;

            float width, height;
            GetContentSize(out width, out height);

            // The content overflows, so its right edge is placed at the anchor instead. For
            // example, anchor 300, offset 0, width 100 and layout width 320 give 400 > 320, so the
            // padding becomes 200.
            if (HorizontalPadding + width > layout.Width)
            {
                HorizontalPadding = anchorPoint.X - layout.Offset.X - width;

                // The content is wider than the space left of the anchor, so it is pinned to the
                // layout edge.
                if (HorizontalPadding < 0)
                {
                    HorizontalPadding = 0;
                }
            }

            if (VerticalPadding + height > layout.Height)
            {
                VerticalPadding = anchorPoint.Y - layout.Offset.Y - height;

                if (VerticalPadding < 0)
                {
                    VerticalPadding = 0;
                }
            }


            base.SetLayout(layout, parent);
        }

        public override bool HandleTouch(PixTouch touch)
        {
            if (touch.TouchState == EPixTouchState.Invalid
                || (touch.TouchState == EPixTouchState.Released && !Child.ContentLayout.ContainsPoint(touch.Position)))
            {
                (PixGame.Instance.CurrentGameState as PopupGameState).ClosePopup();
                return true;
            }
            else
            {
                return base.HandleTouch(touch);
            }
        }
    }
    public class ContextMenu : GameMenu
    {
        public ContextMenu(IEnumerable<GameMenuItem> items)
        {
            HorizontalAlignment = EHorizontalAlignment.Left;
            VerticalAlignment = EVerticalAlignment.Top;
            SetMenuItems(items, 0);
        }

        public ContextMenu()
        {
            HorizontalAlignment = EHorizontalAlignment.Left;
            VerticalAlignment = EVerticalAlignment.Top;
        }

        protected override void DrawContents()
        {
            base.DrawContents();
        }

        public override void UpdateContentLayout()
        {
            base.UpdateContentLayout();
        }
    }
}
