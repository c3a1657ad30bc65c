namespace PixelEngine
{
    /// <summary>
    /// Where a UI element sits across the height its parent gives it. Top is the default.
    /// </summary>
    public enum EVerticalAlignment
    {
        Top,
        Center,
        Bottom,
        /// <summary>
        /// Fills the given height, less the padding above and below.
        /// </summary>
        Stretch,
        /// <summary>
        /// Placed VerticalPadding below the top edge of the given area, at its own height.
        /// </summary>
        Absolute,
    }
}
