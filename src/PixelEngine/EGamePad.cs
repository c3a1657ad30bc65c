namespace PixelEngine
{
    /// <summary>
    /// Which side of the gamepad an axis reads. GamePadAxis reads the left stick and trigger for
    /// One, and the right ones for any other value; Left is the same value as One.
    /// </summary>
    public enum EGamePad
    {
        One,
        Left = One,
        Right,
    }
}
