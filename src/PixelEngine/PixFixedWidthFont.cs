namespace PixelEngine
{
    /// <summary>
    /// A font from an image of equal-width cells: every glyph is its whole cell wide.
    /// </summary>
    public class PixFixedWidthFont : PixFont
    {
        public PixFixedWidthFont(PixImage image) : base(image, true)
        {
        }
    }
}
