namespace PixelEngine
{
    /// <summary>
    /// The store or platform a build is made for.
    /// </summary>
    public enum EAppStore
    {
        GooglePlay,
        Amazon,
        /// <summary>Amazon's TV box, played with a controller.</summary>
        AmazonBox,
        Ouya,
        IOS,
        Mac,
        Itch,
        WindowsStore,
        Xbox,
        WiiU,
        N3DS,
        Vita,
    }
}
