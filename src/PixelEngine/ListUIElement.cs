using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A UI element holding a list of children. Subclasses decide how the children are measured
    /// and placed (GetContentSize, UpdateContentLayout); this class draws them in list order, so
    /// later children are drawn over earlier ones, and hands touches to the top-most child under
    /// the finger first.
    /// </summary>
    public class ListUIElement : UIElement
    {
        protected List<UIElement> children = new List<UIElement>();

        public virtual List<UIElement> Children
        {
            get { return children; }
            set { children = value; }
        }

        /// <summary>
        /// Space between neighbouring children, for the subclasses that place them in a row.
        /// </summary>
        public float ChildSpacing { get; set; }

        /// <summary>
        /// For stacks: every visible child gets an equal share of the length, whatever its size.
        /// </summary>
        public bool ChildrenEqualSize { get; set; }

        /// <summary>
        /// Children are updated whether visible or not, as UIElementWrapper does with its child.
        /// Indexed loops let a child's action change the list while it runs.
        /// </summary>
        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            for (int i = 0; i < children.Count; i++)
            {
                children[i].Update(secondsElapsed);
            }
        }

        protected override void DrawContents()
        {
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i].Visible)
                    children[i].Draw();
            }
        }

        public override void HandleInput(PixInputManager inputManager)
        {
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i].Visible)
                    children[i].HandleInput(inputManager);
            }
        }

        /// <summary>
        /// The touch goes to the visible children under it, top-most first, until one uses it up.
        /// </summary>
        public override bool HandleTouch(PixTouch touch)
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (i >= children.Count)
                    continue;
                UIElement child = children[i];
                if (child.Visible && child.BoxContainsPoint(touch.Position) && child.HandleTouch(touch))
                    return true;
            }

            return base.HandleTouch(touch);
        }

        public override bool HandleGesture(PixGesture gesture)
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (i >= children.Count)
                    continue;
                UIElement child = children[i];
                if (child.Visible && child.BoxContainsPoint(gesture.Position) && child.HandleGesture(gesture))
                    return true;
            }

            return base.HandleGesture(gesture);
        }

        /// <summary>
        /// The top-most visible child whose box holds the point, or null.
        /// </summary>
        protected UIElement FindChildContainingPoint(Vector2 point)
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (children[i].Visible && children[i].BoxContainsPoint(point))
                    return children[i];
            }

            return null;
        }
    }
}
