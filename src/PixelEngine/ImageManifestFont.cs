namespace PixelEngine
{
    /// <summary>
    /// A bitmap font in a sprite sheet, drawn at one scale. Its image is the sprite named
    /// Name + "-" + Scale. A fixed-width font is laid out as GlyphString in rows of
    /// GlyphsPerRow cells of GlyphWidth by GlyphHeight; any other font lists its Glyphs.
    /// </summary>
    public class ImageManifestFont
    {
        public string Name;
        public int Scale;
        public bool IsFixedWidth;
        public string GlyphString;
        public int GlyphsPerRow;
        public int GlyphWidth;
        public int GlyphHeight;
        public PixFontGlyph[] Glyphs;
    }
}
