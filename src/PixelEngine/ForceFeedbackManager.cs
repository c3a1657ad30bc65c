namespace PixelEngine
{
    /// <summary>
    /// The game-wide vibration switch, shared by every gamepad manager.
    /// </summary>
    public static class ForceFeedbackManager
    {
        /// <summary>
        /// While false, pads are kept still; their vibration settings are kept and take effect
        /// again when this is set back to true.
        /// </summary>
        public static bool Enabled = true;
    }
}
