namespace PixelEngine
{
    /// <summary>
    /// A popup that wants to know when PopupGameState has shown it.
    /// </summary>
    public interface IPopupDialog
    {
        /// <summary>
        /// Called once the popup is on screen and has taken the input.
        /// </summary>
        void Opened();
    }
}
