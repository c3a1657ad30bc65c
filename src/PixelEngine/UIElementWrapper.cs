/*
 * Base for elements that hold one child inside optional margins. The four wrap sizes are added to
 * the child's measured size and inset from the content area when the child is laid out. Update,
 * draw, touch, gesture, keyboard input and drag handling are passed to the child, most of them
 * only while it is visible. With SizeToContent the wrapper shrinks its own layout to its measured
 * size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace PixelEngine
{
    // UI element to wrap another element with padding or borders, etc.
    public class UIElementWrapper : UIElement
    {
        public bool SizeToContent { get; set; }

        protected UIElement child;

        public virtual UIElement Child
        {
            get => child;
            set => child = value;
        }

        /// <summary>
        /// Margins kept around the child and set by subclasses; when all are zero the child fills
        /// the content area.
        /// </summary>
        protected float leftWrapWidth;
        protected float rightWrapWidth;
        protected float topWrapHeight;
        protected float bottomWrapHeight;

        protected override void GetContentSize(out float width, out float height)
        {
            width = 0;
            height = 0;

            if (child != null)
            {
                child.GetSize(out width, out height);
            }

            // Example: a child of 50×20 with margins of 4 left, 4 right, 2 top and 2 bottom
            // measures 58×24. With no child, only the margins count.
            width += leftWrapWidth + rightWrapWidth;
            height += topWrapHeight + bottomWrapHeight;
        }

        public override void UpdateContentLayout()
        {
            if (child != null && child.Visible)
            {
                // Continuing the example, content at x 10 and 100 wide puts the child at x 14 with
                // width 92.
                child.SetLayout(new UILayout(new Vector2(this.ContentLayout.Offset.X + leftWrapWidth,
                                        this.ContentLayout.Offset.Y + topWrapHeight),
                                        this.ContentLayout.Width - (leftWrapWidth + rightWrapWidth),
                                        this.ContentLayout.Height - (topWrapHeight + bottomWrapHeight),
                                        this.ContentLayout.Alpha * base.alpha), this);
            }
        }

        public override void SetLayout(UILayout layout, UIElement parent)
        {
            base.SetLayout(layout, parent);

            // GetContentSize is virtual, so a subclass's measurement applies here, and an axis
            // measured as zero keeps its given size.
            if (SizeToContent)
            {
                float width, height;
                this.GetContentSize(out width, out height);
                if (width > 0)
                {
                    if (this.HorizontalAlignment == EHorizontalAlignment.Right)
                    {
                        // Right alignment keeps the right edge: a layout at x 0 and 200 wide with
                        // content 58 becomes x 142, width 58. Bottom alignment does the same
                        // vertically.
                        layout.Offset = new Vector2(layout.Offset.X + (layout.Width - width), layout.Offset.Y);
                    }
                    layout.Width = width;
                }

                if (height > 0)
                {
                    if (this.VerticalAlignment == EVerticalAlignment.Bottom)
                    {
                        layout.Offset = new Vector2(layout.Offset.X, layout.Offset.Y + (layout.Height - height));
                    }
                    layout.Height = height;
                }

                // The adjusted layout is applied by calling the base a second time.
                base.SetLayout(layout, parent);
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (child != null)
            {
                // The child is updated even when it is hidden.
                child.Update(secondsElapsed);
            }
        }

        protected override void DrawContents()
        {
            if (!this.Visible)
                return;

            if (child != null)
            {
                child.Draw();
            }
        }

        public override void HandleMouseLeftButtonPressed(MouseClickEventArgs e)
        {
            if (child != null && child.Visible)
            {
                // Mouse presses reach the child only when they fall inside its layout.
                if (child.Layout.ContainsPoint(e.Position))
                    child.HandleMouseLeftButtonPressed(e);
            }
        }

        public override bool HandleTouch(PixTouch touch)
        {
            // The child gets the first chance, and the wrapper's own handling runs only if the
            // child does not take the touch.
            if (child != null && child.Visible && child.HandleTouch(touch))
                return true;

            return base.HandleTouch(touch);
        }

        public override bool HandleGesture(PixGesture gesture)
        {
            if (child != null && child.Visible && child.HandleGesture(gesture))
                return true;

            return base.HandleGesture(gesture);
        }

        public override void HandleInput(PixInputManager inputManager)
        {
            if (child != null && child.Visible)
                child.HandleInput(inputManager);
        }

        public override void DragHover(UIElement dragElement, object dropObject, PixTouch touch)
        {
            if (child != null && child.Visible)
                    child.DragHover(dragElement, dropObject, touch);
        }

        public override UIElement AcceptsDrop(UIElement dragElement, object dropObject, PixTouch touch)
        {
            if (child != null && child.Visible)
            {
                return child.AcceptsDrop(dragElement, dropObject, touch);
            }

            // With no visible child, nothing accepts the drop.
            return null;
        }
    }
}
