namespace PixelEngine
{
    /// <summary>
    /// Keyboard keys as the engine names them. Each value equals the MonoGame Keys value of the
    /// same name, so PixInputKeyConverter can cast one to the other.
    /// </summary>
    public enum PixInputKey
    {
        None = 0,
        Back = 8,
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        X = 88,
    }
}
