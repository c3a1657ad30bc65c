namespace PixelEngine
{
    /// <summary>
    /// A labelled button for a choice on screen. A tap presses the input it is named after, so
    /// code that reads that input (InputDialog, a game state) sees the choice the same way as a
    /// key or gamepad press.
    /// </summary>
    public class DialogButton : TextTouchButton
    {
        public DialogButton(string name, string text) : base(name, text)
        {
        }
    }
}
