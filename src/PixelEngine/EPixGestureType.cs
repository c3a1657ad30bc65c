namespace PixelEngine
{
    /// <summary>
    /// The gestures PixInputManager makes from touches.
    /// </summary>
    public enum EPixGestureType
    {
        /// <summary>A short touch released near where it started.</summary>
        Tap,
        /// <summary>A tap soon after and near the previous tap.</summary>
        DoubleTap,
        /// <summary>A touch kept still for over a second.</summary>
        Hold,
        /// <summary>A touch moving; sent every frame it moves.</summary>
        Drag,
        /// <summary>A touch released away from where it started; Delta is its velocity.</summary>
        Flick,
        /// <summary>Two touches moving the same way.</summary>
        TwoFingerDrag,
        /// <summary>Two touches moving apart or together.</summary>
        Pinch,
    }
}
