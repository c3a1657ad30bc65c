namespace PixelEngine
{
    /// <summary>
    /// How a second screen is used: for its own UI, or showing the same as the first.
    /// </summary>
    public enum EMultiScreenMode
    {
        Independent,
        SecondaryMirrorsPrimary
    }
}
