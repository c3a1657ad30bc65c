namespace PixelEngine
{
    /// <summary>
    /// The state of a touch in one frame's report.
    /// </summary>
    public enum EPixTouchState
    {
        Invalid,
        /// <summary>
        /// The first report of a touch.
        /// </summary>
        Pressed,
        /// <summary>
        /// The same state as Pressed: the name PixInputManager uses when a touch starts and its
        /// gesture tracking begins.
        /// </summary>
        Started = Pressed,
        /// <summary>
        /// The touch is down and has moved.
        /// </summary>
        Moved,
        /// <summary>
        /// The touch is down and has not moved since its last report.
        /// </summary>
        Held,
        /// <summary>
        /// The touch has lifted.
        /// </summary>
        Released,
        /// <summary>
        /// The touch ended without a normal release (taken away by the system).
        /// </summary>
        Cancelled,
    }
}
