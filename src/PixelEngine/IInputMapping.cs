namespace PixelEngine
{
    /// <summary>
    /// One binding for a named input in PixInputManager, such as a set of keys or pad buttons.
    /// </summary>
    public interface IInputMapping
    {
        /// <summary>
        /// Whether the binding is held now.
        /// </summary>
        bool IsDown(PixInputManager inputManager);

        /// <summary>
        /// Whether the binding went down since the last update.
        /// </summary>
        bool WasPressed(PixInputManager inputManager);

        /// <summary>
        /// Whether the binding came up since the last update.
        /// </summary>
        bool WasReleased(PixInputManager inputManager);

        /// <summary>
        /// Whether a held binding repeats this frame, once every inputManager.RepeatDelay
        /// seconds.
        /// </summary>
        bool CheckRepeat(PixInputManager inputManager, float secondsElapsed);
    }
}
