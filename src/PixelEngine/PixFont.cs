using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A bitmap font: each character is a glyph rectangle in one image. Spacing is added between
    /// characters and LineSpacing between lines; an empty line takes EmptyLinePercent of a row.
    /// A font made from an image alone reads it as a grid of 16 glyphs a row holding the printable
    /// ASCII characters from the space on.
    /// </summary>
    public class PixFont
    {
        private const char FirstGridCharacter = ' ';
        private const int GridCharacterCount = 95;
        private const int GridColumns = 16;

        private PixImage image;
        private Dictionary<char, PixFontGlyph> glyphs = new Dictionary<char, PixFontGlyph>();
        private float spaceWidth;

        public float Spacing { get; set; }
        public float LineSpacing { get; set; }
        public float EmptyLinePercent { get; set; }

        /// <summary>
        /// The height of the tallest glyph.
        /// </summary>
        public float TextHeight { get; private set; }

        /// <summary>
        /// How far one line of text moves the next one down.
        /// </summary>
        public float RowHeight
        {
            get { return TextHeight + LineSpacing; }
        }

        public PixFont(PixImage image) : this(image, false)
        {
        }

        /// <summary>
        /// Cuts the image into the ASCII grid. Unless every glyph is as wide as its cell, each glyph
        /// is trimmed to its rightmost pixel that is not transparent.
        /// </summary>
        public PixFont(PixImage image, bool isFixedWidth)
        {
            int rows = (GridCharacterCount + GridColumns - 1) / GridColumns;
            int cellWidth = image.Width / GridColumns;
            int cellHeight = image.Height / rows;
            PixColor[] data = isFixedWidth ? null : image.CacheData();

            var grid = new PixFontGlyph[GridCharacterCount];
            for (int i = 0; i < GridCharacterCount; i++)
            {
                var glyph = new PixFontGlyph
                {
                    Character = (char)(FirstGridCharacter + i),
                    X = i % GridColumns * cellWidth,
                    Y = i / GridColumns * cellHeight,
                    Width = cellWidth,
                    Height = cellHeight
                };

                if (!isFixedWidth && glyph.Character != ' ')
                {
                    glyph.Width = InkedWidth(image, data, glyph);
                }

                grid[i] = glyph;
            }

            SetGlyphs(image, grid);
        }

        public PixFont(PixImage image, PixFontGlyph[] glyphs)
        {
            SetGlyphs(image, glyphs);
        }

        private void SetGlyphs(PixImage image, PixFontGlyph[] fontGlyphs)
        {
            this.image = image;
            float totalWidth = 0;
            foreach (var glyph in fontGlyphs)
            {
                glyphs[glyph.Character] = glyph;
                TextHeight = Math.Max(TextHeight, glyph.Height);
                totalWidth += glyph.Width;
            }

            // A space with no glyph of its own is as wide as an average glyph.
            spaceWidth = glyphs.ContainsKey(' ') ? glyphs[' '].Width : totalWidth / Math.Max(1, fontGlyphs.Length);
        }

        private static int InkedWidth(PixImage image, PixColor[] data, PixFontGlyph glyph)
        {
            for (int x = glyph.Width - 1; x >= 0; x--)
            {
                for (int y = 0; y < glyph.Height; y++)
                {
                    if (data[image.XOffset + glyph.X + x + (image.YOffset + glyph.Y + y) * image.ActualWidth].A != 0)
                    {
                        return x + 1;
                    }
                }
            }

            return glyph.Width;
        }

        private float GetAdvance(char character)
        {
            PixFontGlyph glyph;
            return glyphs.TryGetValue(character, out glyph) ? glyph.Width : spaceWidth;
        }

        public void MeasureString(string text, out float width, out float height)
        {
            MeasureString(new StringBuilder(text), 1f, out width, out height);
        }

        public void MeasureString(StringBuilder text, out float width, out float height)
        {
            MeasureString(text, 1f, out width, out height);
        }

        /// <summary>
        /// The width of the widest line and the height of all lines, times scale.
        /// </summary>
        public void MeasureString(StringBuilder text, float scale, out float width, out float height)
        {
            width = 0;
            height = 0;
            float lineWidth = 0;
            int lineLength = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                if (character == '\n')
                {
                    height += LineAdvance(lineLength);
                    lineWidth = 0;
                    lineLength = 0;
                    continue;
                }

                if (lineLength > 0)
                {
                    lineWidth += Spacing;
                }

                lineWidth += GetAdvance(character);
                lineLength++;
                width = Math.Max(width, lineWidth);
            }

            height += TextHeight;
            width *= scale;
            height *= scale;
        }

        private float LineAdvance(int lineLength)
        {
            return lineLength == 0 ? RowHeight * EmptyLinePercent : RowHeight;
        }

        public void DrawString(string text, Pix2DGraphicsContext graphicsContext, float x, float y, float depth, PixColor color, float scale)
        {
            DrawString(new StringBuilder(text), graphicsContext, x, y, depth, color, scale);
        }

        public void DrawString(StringBuilder text, Pix2DGraphicsContext graphicsContext, float x, float y, float depth, PixColor color, float scale)
        {
            float curX = x;
            float curY = y;
            int lineLength = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                if (character == '\n')
                {
                    curY += LineAdvance(lineLength) * scale;
                    curX = x;
                    lineLength = 0;
                    continue;
                }

                if (lineLength > 0)
                {
                    curX += Spacing * scale;
                }

                PixFontGlyph glyph;
                if (glyphs.TryGetValue(character, out glyph))
                {
                    var source = new Rectangle(glyph.X, glyph.Y, glyph.Width, glyph.Height);
                    graphicsContext.DrawImage(image, curX, curY, depth, ref source, color, scale);
                }

                curX += GetAdvance(character) * scale;
                lineLength++;
            }
        }
    }
}
