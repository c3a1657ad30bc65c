using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// Base of every UI element. A parent hands the element a rectangle in SetLayout (its Layout);
    /// the element places its own box in it by its alignment, padding and size, and keeps the area
    /// inside the padding as ContentLayout, where it draws and lays out its children. A plain
    /// UIElement has no contents: it is a spacer of Width by Height, filled with BackgroundColor.
    /// </summary>
    public class UIElement
    {
        /// <summary>
        /// Touches whose later reports go straight to one element, by touch ID.
        /// </summary>
        private static Dictionary<int, UIElement> capturedTouches = new Dictionary<int, UIElement>();

        protected float alpha = 1;
        protected UILayout contentLayout = new UILayout(Vector2.Zero, 0, 0, 1);
        private UILayout layout = new UILayout(Vector2.Zero, 0, 0, 1);

        public EHorizontalAlignment HorizontalAlignment { get; set; }
        public EVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Space kept clear left and right of the contents (above and below for
        /// VerticalPadding). With Absolute alignment it is the offset from the given area's corner.
        /// </summary>
        public float HorizontalPadding { get; set; }
        public float VerticalPadding { get; set; }

        /// <summary>
        /// A fixed size for the contents, used in place of the measured size when not 0. A
        /// stretching element still fills the area it is given.
        /// </summary>
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// In a stack, a greedy element shares the room left over, like a stretching one.
        /// </summary>
        public bool Greedy { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// This element's own alpha, 0 to 1. It fades the element and everything inside it.
        /// </summary>
        public float Alpha
        {
            get { return alpha; }
            set { alpha = value; }
        }

        /// <summary>
        /// Fills the element's box, padding included, behind its contents. Transparent by default.
        /// </summary>
        public PixColor BackgroundColor { get; set; }

        /// <summary>
        /// The area the parent gave this element in the last layout pass.
        /// </summary>
        public UILayout Layout
        {
            get { return layout; }
        }

        /// <summary>
        /// The area inside the padding where the contents go, from the last layout pass.
        /// </summary>
        public UILayout ContentLayout
        {
            get { return contentLayout; }
        }

        public UIElement()
        {
            Visible = true;
            BackgroundColor = PixColor.Transparent;
        }

        /// <summary>
        /// Takes the area given by the parent, places this element's box in it and lays out the
        /// contents.
        /// </summary>
        public virtual void SetLayout(UILayout layout, UIElement parent)
        {
            this.layout = layout;
            CalculateContentLayout();
            UpdateContentLayout();
        }

        /// <summary>
        /// Lays the contents out again inside ContentLayout. A plain element only re-places its
        /// own box in the area it was last given, which picks up a change in its content size.
        /// Containers override this to place their children.
        /// </summary>
        public virtual void UpdateContentLayout()
        {
            CalculateContentLayout();
        }

        /// <summary>
        /// Size of the contents, without padding. A plain element has the size of Width by Height.
        /// </summary>
        protected virtual void GetContentSize(out float width, out float height)
        {
            width = Width;
            height = Height;
        }

        /// <summary>
        /// The size this element asks its parent for: the contents (or the fixed Width and
        /// Height) plus the padding on both sides.
        /// </summary>
        public void GetSize(out float width, out float height)
        {
            GetSizeWithoutPadding(out width, out height);
            width += HorizontalPadding * 2;
            height += VerticalPadding * 2;
        }

        /// <summary>
        /// Draws the background, then the contents, unless hidden.
        /// </summary>
        public void Draw()
        {
            if (!Visible)
                return;

            if (BackgroundColor.A > 0)
            {
                Rectangle box = GetBox();
                PixGame.Instance.UIGraphicsContext.DrawRectangle(ref box, 0.5f, BackgroundColor.MultiplyAlpha(contentLayout.Alpha * alpha));
            }

            DrawContents();
        }

        /// <summary>
        /// Draws what is inside the element, in ContentLayout. A plain element has nothing.
        /// </summary>
        protected virtual void DrawContents()
        {
        }

        /// <summary>
        /// Runs every frame, whether the element is visible or not.
        /// </summary>
        public virtual void Update(float secondsElapsed)
        {
        }

        /// <summary>
        /// Reads named inputs (keys, gamepad, inputs pressed by touch buttons). Only the UI's
        /// active input element and what it passes the call on to get it.
        /// </summary>
        public virtual void HandleInput(PixInputManager inputManager)
        {
        }

        /// <summary>
        /// Takes a touch that lies on this element. Returns true when the touch is used up, so
        /// nothing under the element gets it.
        /// </summary>
        public virtual bool HandleTouch(PixTouch touch)
        {
            return false;
        }

        /// <summary>
        /// Takes a gesture that lies on this element. Returns true when it is used up.
        /// </summary>
        public virtual bool HandleGesture(PixGesture gesture)
        {
            return false;
        }

        public virtual void HandleMouseLeftButtonPressed(MouseClickEventArgs e)
        {
        }

        /// <summary>
        /// Called while something is dragged over this element.
        /// </summary>
        public virtual void DragHover(UIElement dragElement, object dropObject, PixTouch touch)
        {
        }

        /// <summary>
        /// The element that takes a drop here, or null when none does.
        /// </summary>
        public virtual UIElement AcceptsDrop(UIElement dragElement, object dropObject, PixTouch touch)
        {
            return null;
        }

        /// <summary>
        /// Tells the UI that this element's contents changed, so the next layout pass runs.
        /// </summary>
        protected void ContentsChanged()
        {
            // The element does not know which UI holds it, so both screens are laid out again.
            if (PixGame.Instance.UserInterface != null)
                PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
            if (PixGame.Instance.SecondaryUI != null)
                PixGame.Instance.SecondaryUI.NeedLayoutUpdate = true;
        }

        /// <summary>
        /// Sends every later report of this touch to this element, wherever it is, until
        /// ReleaseTouch.
        /// </summary>
        protected void CaptureTouch(PixTouch touch)
        {
            capturedTouches[touch.TouchID] = this;
        }

        protected void ReleaseTouch(int touchID)
        {
            capturedTouches.Remove(touchID);
        }

        /// <summary>
        /// The element that captured the touch, or null.
        /// </summary>
        internal static UIElement GetTouchCapture(int touchID)
        {
            UIElement element;
            capturedTouches.TryGetValue(touchID, out element);
            return element;
        }

        /// <summary>
        /// Whether the point lies on this element's box (its contents and padding).
        /// </summary>
        internal bool BoxContainsPoint(Vector2 point)
        {
            return point.X >= contentLayout.Offset.X - HorizontalPadding &&
                point.X < contentLayout.Offset.X + contentLayout.Width + HorizontalPadding &&
                point.Y >= contentLayout.Offset.Y - VerticalPadding &&
                point.Y < contentLayout.Offset.Y + contentLayout.Height + VerticalPadding;
        }

        private Rectangle GetBox()
        {
            return new Rectangle((int)(contentLayout.Offset.X - HorizontalPadding), (int)(contentLayout.Offset.Y - VerticalPadding),
                (int)(contentLayout.Width + HorizontalPadding * 2), (int)(contentLayout.Height + VerticalPadding * 2));
        }

        private void GetSizeWithoutPadding(out float width, out float height)
        {
            GetContentSize(out width, out height);
            if (Width != 0)
                width = Width;
            if (Height != 0)
                height = Height;
        }

        /// <summary>
        /// Places the contents in the area given by the parent. For example, a 40 wide element
        /// with padding 5, right aligned in 100 at X 0, gets contents at X 55, 40 wide; stretched,
        /// it gets X 5, 90 wide.
        /// </summary>
        private void CalculateContentLayout()
        {
            float width, height;
            GetSizeWithoutPadding(out width, out height);

            float x, y;
            switch (HorizontalAlignment)
            {
                case EHorizontalAlignment.Stretch:
                    x = layout.Offset.X + HorizontalPadding;
                    width = layout.Width - HorizontalPadding * 2;
                    break;
                case EHorizontalAlignment.Center:
                    x = layout.Offset.X + (layout.Width - width) / 2;
                    break;
                case EHorizontalAlignment.Right:
                    x = layout.Offset.X + layout.Width - HorizontalPadding - width;
                    break;
                default:
                    x = layout.Offset.X + HorizontalPadding;
                    break;
            }

            switch (VerticalAlignment)
            {
                case EVerticalAlignment.Stretch:
                    y = layout.Offset.Y + VerticalPadding;
                    height = layout.Height - VerticalPadding * 2;
                    break;
                case EVerticalAlignment.Center:
                    y = layout.Offset.Y + (layout.Height - height) / 2;
                    break;
                case EVerticalAlignment.Bottom:
                    y = layout.Offset.Y + layout.Height - VerticalPadding - height;
                    break;
                default:
                    y = layout.Offset.Y + VerticalPadding;
                    break;
            }

            contentLayout = new UILayout(new Vector2(x, y), width, height, layout.Alpha);
        }
    }
}
