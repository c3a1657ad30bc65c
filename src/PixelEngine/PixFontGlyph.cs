namespace PixelEngine
{
    /// <summary>
    /// Where one character's picture sits in a font image, in image pixels.
    /// </summary>
    public class PixFontGlyph
    {
        public char Character;
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }
}
