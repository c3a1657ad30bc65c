namespace PixelEngine
{
    /// <summary>
    /// Receives the text typed on the on-screen keyboard, with the userData given when asking.
    /// </summary>
    public delegate void KeyboardInputCallback(string text, object userData);
}
