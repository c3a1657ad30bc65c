using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
    /// <summary>
    /// Keeps the mouse state from one update to the next: position, wheel movement and buttons.
    /// </summary>
    public class MouseClickManager
    {
        MouseState previousState;
        MouseState currentState;
        MouseButtonState leftButton = new MouseButtonState();
        MouseButtonState rightButton = new MouseButtonState();
        Vector2 currentPosition;
        int wheelDelta;

        /// <summary>
        /// The pointer position as a fraction of the screen, 0 to 1 on each axis; (0.5, 0.5) is
        /// the middle of the screen.
        /// </summary>
        public Vector2 CurrentPosition
        {
            get { return currentPosition; }
        }

        /// <summary>
        /// How far the wheel turned since the last update, in MonoGame's wheel units (120 a
        /// notch); positive away from the user.
        /// </summary>
        public int WheelDelta
        {
            get { return wheelDelta; }
        }

        public MouseButtonState LeftButton
        {
            get { return leftButton; }
        }

        public MouseButtonState RightButton
        {
            get { return rightButton; }
        }

        /// <summary>
        /// Takes this frame's mouse state.
        /// </summary>
        public void UpdateState(MouseState state)
        {
            previousState = currentState;
            currentState = state;

            // MonoGame gives the position in window pixels; the host's screen size is the same
            // pixel size, so dividing by it gives the 0 to 1 range.
            XNAGame host = PixGame.Instance.GameHost;
            currentPosition = new Vector2((float)state.X / host.ScreenWidth, (float)state.Y / host.ScreenHeight);

            wheelDelta = currentState.ScrollWheelValue - previousState.ScrollWheelValue;

            leftButton.IsDown = currentState.LeftButton == ButtonState.Pressed;
            rightButton.IsDown = currentState.RightButton == ButtonState.Pressed;
        }
    }

    /// <summary>
    /// The state of one mouse button.
    /// </summary>
    public class MouseButtonState
    {
        /// <summary>
        /// Whether the button is held now.
        /// </summary>
        public bool IsDown;
    }
}
