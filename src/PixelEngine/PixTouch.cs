using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// This structure defines a single touch which may last for multiple frames.
    /// </summary>
	public struct PixTouch
	{
        /// <summary>
        /// The position of the touch.
        /// </summary>
		public Vector2 Position;
        /// <summary>
        /// Current state of the touch.
        /// </summary>
		public EPixTouchState TouchState;
        /// <summary>
        /// Unique ID of the touch.
        /// </summary>
		public int TouchID;

        /// <summary>
        /// Converts a MonoGame touch location into engine form.
        /// </summary>
        public static PixTouch FromWP7Touch(Microsoft.Xna.Framework.Input.Touch.TouchLocation touchLocation)
        {
            // Any state not listed below stays Invalid.
            EPixTouchState touchState = EPixTouchState.Invalid;
            switch (touchLocation.State)
            {
                case Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Invalid:
                    touchState = EPixTouchState.Invalid;
                    break;
                case Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Moved:
                    touchState = EPixTouchState.Moved;
                    break;
                case Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Pressed:
                    touchState = EPixTouchState.Pressed;
                    break;
                case Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Released:
                    touchState = EPixTouchState.Released;
                    break;
            }

            // Dividing by ScreenScale turns screen pixels into game coordinates. For example,
            // ScreenScale 2 maps a touch at (200, 100) to (100, 50). The Id is passed through
            // unchanged, so it can be matched across frames.
            return new PixTouch
            {
                TouchID = touchLocation.Id,
                Position = touchLocation.Position / PixGame.ScreenScale,
                TouchState = touchState,
            };
        }
	}

    /// <summary>
    /// This structure defines a gesture which can span multiple touches and multiple frames.
    /// </summary>
	public struct PixGesture
	{
		//Min distance before we make the translation a movement
		public static float MaxStationaryDistance
		{
            // Recomputed on every read from PixGame.Instance, so it follows the current ScreenPPI.
            // For example, ScreenPPI 320 gives 80.
            get { return PixGame.Instance.ScreenPPI * 0.25f; }
		}
        /// <summary>
        /// The current position of the first touch corresponding to this gesture.
        /// </summary>
		public Vector2 Position;
        /// <summary>
        /// The current position of the second touch corresponding to this gesture (for two finger gestures).
        /// </summary>
		public Vector2 Position2;
        /// <summary>
        /// The movement since last frame of the first touch corresponding to this gesture.
        /// </summary>
		public Vector2 Delta;
        /// <summary>
        /// The movement since last frame of the second touch corresponding to this gesture (for two finger gestures).
        /// </summary>
		public Vector2 Delta2;
        /// <summary>
        /// The type of the gesture.
        /// </summary>
		public EPixGestureType GestureType;
        /// <summary>
        /// The unique ID of the first touch corresponding to this gesture.
        /// </summary>
		public int TouchID;
        /// <summary>
        /// The unique ID of the second touch corresponding to this gesture (for two finger gestures).
        /// </summary>
		public int TouchID2;
        /// <summary>
        /// Initial start position of the gesture.
        /// </summary>
		public Vector2 StartPosition;
	}
}
