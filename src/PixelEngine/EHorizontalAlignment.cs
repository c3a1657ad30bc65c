namespace PixelEngine
{
    /// <summary>
    /// Where a UI element sits across the width its parent gives it. Left is the default.
    /// </summary>
    public enum EHorizontalAlignment
    {
        Left,
        Center,
        Right,
        /// <summary>
        /// Fills the given width, less the padding on each side.
        /// </summary>
        Stretch,
        /// <summary>
        /// Placed HorizontalPadding from the left edge of the given area, at its own width.
        /// </summary>
        Absolute,
    }
}
