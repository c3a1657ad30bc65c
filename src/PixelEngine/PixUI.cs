using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A screen's user interface: the tree under RootUIElement, laid out over the UI's rectangle,
    /// and a stack of elements that take the input. The top of the stack (a popup, or a game
    /// state's UI) is the only element given touches, gestures and named input.
    /// </summary>
    public class PixUI
    {
        /// <summary>
        /// Scale the UI's text and images are drawn at.
        /// </summary>
        public static float DefaultScale = 1;
        public static PixImage DefaultPressedNinePatch;
        public static PixImage DefaultUnpressedNinePatch;
        public static PixColor DefaultTextColor = PixColor.White;

        private Vector2 offset;
        private UIElement rootUIElement;
        private List<UIElement> activeInputElements = new List<UIElement>();

        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// When set, the whole tree is laid out again before the next update or draw.
        /// </summary>
        public bool NeedLayoutUpdate { get; set; }

        public UIElement RootUIElement
        {
            get { return rootUIElement; }
            set
            {
                rootUIElement = value;
                NeedLayoutUpdate = true;
            }
        }

        /// <summary>
        /// The element that takes the input, or null when none was pushed.
        /// </summary>
        public UIElement ActiveInputUIElement
        {
            get { return activeInputElements.Count > 0 ? activeInputElements[activeInputElements.Count - 1] : null; }
        }

        public PixUI(int x, int y, int width, int height)
        {
            offset = new Vector2(x, y);
            Width = width;
            Height = height;
            NeedLayoutUpdate = true;
        }

        /// <summary>
        /// Gives the input to the element until it is popped again.
        /// </summary>
        public void PushActiveInputElement(UIElement element)
        {
            activeInputElements.Add(element);
        }

        /// <summary>
        /// Gives the input back to the element pushed before the top one.
        /// </summary>
        public void PopActiveInputElement()
        {
            if (activeInputElements.Count > 0)
                activeInputElements.RemoveAt(activeInputElements.Count - 1);
        }

        /// <summary>
        /// Lays out if needed, updates the tree, then lets the input element read the inputs.
        /// </summary>
        public void Update(float secondsElapsed)
        {
            if (NeedLayoutUpdate)
                UpdateLayout();

            if (rootUIElement != null)
                rootUIElement.Update(secondsElapsed);

            UIElement inputElement = GetInputElement();
            if (inputElement != null)
                inputElement.HandleInput(PixGame.InputManager);
        }

        /// <summary>
        /// A layout requested since the last update is done first, so what is drawn is never a
        /// frame behind.
        /// </summary>
        public void Draw()
        {
            if (NeedLayoutUpdate)
                UpdateLayout();

            if (rootUIElement != null)
                rootUIElement.Draw();
        }

        /// <summary>
        /// A captured touch goes to the element that captured it; any other to the input element.
        /// </summary>
        public bool HandleTouch(PixTouch touch)
        {
            UIElement capture = UIElement.GetTouchCapture(touch.TouchID);
            if (capture != null)
                return capture.HandleTouch(touch);

            UIElement inputElement = GetInputElement();
            return inputElement != null && inputElement.HandleTouch(touch);
        }

        public bool HandleGesture(PixGesture gesture)
        {
            UIElement inputElement = GetInputElement();
            return inputElement != null && inputElement.HandleGesture(gesture);
        }

        /// <summary>
        /// With nothing pushed, the root takes the input.
        /// </summary>
        private UIElement GetInputElement()
        {
            UIElement inputElement = ActiveInputUIElement;
            return inputElement != null ? inputElement : rootUIElement;
        }

        private void UpdateLayout()
        {
            // Cleared first: an element may ask for another pass while being laid out.
            NeedLayoutUpdate = false;

            if (rootUIElement != null)
                rootUIElement.SetLayout(new UILayout(offset, Width, Height, 1), null);
        }
    }
}
