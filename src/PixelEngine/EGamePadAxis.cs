namespace PixelEngine
{
    /// <summary>
    /// The part of a gamepad side that a GamePadAxis reads.
    /// </summary>
    public enum EGamePadAxis
    {
        /// <summary>Stick X, -1 (left) to 1 (right).</summary>
        LeftRight,
        /// <summary>Stick Y, -1 (down) to 1 (up).</summary>
        UpDown,
        /// <summary>Trigger, 0 to 1.</summary>
        Trigger,
    }
}
