/*
 * Extends the 2D graphics context with convenience overloads and composite draws. The short
 * DrawImage overloads fill in white tint, scale 1 and no sprite effects, then forward to the
 * fullest overloads declared elsewhere in the class. DrawImageTiled repeats an image to fill a
 * source rectangle larger than the image by cutting it into per-tile sub-rectangles. DrawRectangle
 * stretches a one-pixel white image, and DrawText hands this context to the font so the font can
 * issue the glyph draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Text;

namespace PixelEngine
{
    public partial class Pix2DGraphicsContext
    {
        /// <summary>
        /// Passed by ref as the source rectangle whenever the single white pixel is stretched over
        /// a destination.
        /// </summary>
        Rectangle emptySrc = new(0, 0, 0, 0);
        /// <summary>
        /// Scratch rectangle that DrawImageTiled reuses for every tile and passes by ref to each
        /// draw call.
        /// </summary>
        Rectangle tileRect;


        public virtual void DrawImage(PixImage image, float x, float y, float depth)
        {
            DrawImage(image, x, y, depth, PixColor.White, 1f, SpriteEffects.None);
        }

        public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
        {
            DrawImage(image, x, y, depth, color, 1f, SpriteEffects.None);
        }

        public virtual void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
        {
            DrawImage(image, x, y, depth, color, scale, SpriteEffects.None);
        }

        public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect)
        {
            DrawImage(image, x, y, depth, ref srcRect, PixColor.White, 1f, SpriteEffects.None);
        }

        public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
        {
            DrawImage(image, x, y, depth, ref srcRect, color, 1f, SpriteEffects.None);
        }

        public virtual void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
        {
            DrawImage(image, x, y, depth, ref srcRect, color, scale, SpriteEffects.None);
        }

        public virtual void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect)
        {
            DrawImage(image, depth, ref srcRect, ref destRect, PixColor.White, SpriteEffects.None);
        }

        public virtual void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
        {
            DrawImage(image, depth, ref srcRect, ref destRect, color, SpriteEffects.None);
        }

        /// <summary>
        /// srcRect describes the area to fill: its Width and Height set the drawn size, and X and Y
        /// shift the pattern's phase within the image.
        /// </summary>
        public void DrawImageTiled(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
        {
            //Failure condition
            if (image.CanTile || (srcRect.Width <= image.Width && srcRect.Height <= image.Height) || image.Width <= 1 || image.Height <= 1)
            {
                //Oops something went wrong. Just draw without tiling. AT LEAST it'll render.
                DrawImage(image, (int)x, (int)y, depth, ref srcRect, color, scale, spriteEffects);
                // Any of these conditions draws srcRect once at whole-pixel coordinates. Tiling
                // below runs only when CanTile is false, both image sides exceed 1 pixel and
                // srcRect is larger than the image on at least one axis.
                return;
            }


            // right and bottom are the exclusive screen edges of the filled area.
            var right = x + srcRect.Width;
            var bottom = y + srcRect.Height;

            // Backing up by Mod(srcRect.X, image.Width) places the first tile so the pattern's
            // phase matches srcRect.X. For a 16-pixel-wide image with srcRect.X = 20 and Mod
            // giving 4, startX is x - 4.
            var startX = x - PixUtil.Mod(srcRect.X, image.Width);
            var startY = y - PixUtil.Mod(srcRect.Y, image.Height);

            // Kept so that each row restarts its column loop from the same phase-aligned position.
            var originalStartX = startX;

            tileRect = new Rectangle(0, 0, image.Width, image.Height);
            // The loop has no condition and exits only through the break below. curY may be moved
            // forward inside the body before the increment adds the tile height.
            for (var curY = startY; ; curY += tileRect.Height)
            {
                if (curY >= bottom)
                    break;
                // A tile that starts above y is clipped: it draws from row y - curY of the image,
                // and curY is moved down to y so the tile lands exactly on the top edge.
                if (curY < y)
                {
                    tileRect.Y = (int)(y - curY);
                    curY = curY + tileRect.Y;
                    tileRect.Height = image.Height - tileRect.Y;
                }
                else
                {
                    tileRect.Y = 0;
                    // Rows that are fully inside draw a full image height, and the last row is cut
                    // short at bottom.
                    tileRect.Height = Math.Min((int)(bottom - curY), image.Height);
                }

                // Worked example with x = 100, a width of 40 (right = 140), image width 16 and
                // startX = 96. The first tile clips to X = 4, Width = 12 and draws at 100. The
                // next tile draws 16 wide at 112. The last draws 12 wide at 128, and curX reaches
                // 140, so the loop ends after 40 pixels.
                for (var curX = originalStartX; curX < right; )
                {
                    if (curX < x)
                    {
                        tileRect.X = (int)(x - curX);
                        curX = curX + tileRect.X;
                        tileRect.Width = image.Width - tileRect.X;
                    }
                    else
                    {
                        tileRect.X = 0;
                        tileRect.Width = Math.Min((int)(right - curX), image.Width);
                    }

                    // Positions are truncated to int, so tiles snap to whole pixels. tileRect's X
                    // and Y are offsets inside the image, not inside srcRect.
                    DrawImage(image, (int)curX, (int)curY, depth, ref tileRect, color, scale, spriteEffects);

                    curX += tileRect.Width;
                }
            }
        }

        public virtual void DrawRectangle(ref Rectangle destRect, float depth, PixColor color)
        {
            // The white pixel image is stretched to destRect and tinted by color, giving a solid
            // filled rectangle.
            DrawImage(PixGame.Instance.SingleWhitePixelImage, depth, ref emptySrc, ref destRect, color);
        }

        public virtual void DrawText(string text, PixFont font, float x, float y, float depth, PixColor color, float scale)
        {
            // The font performs the drawing and receives this context to draw through.
            font.DrawString(text, this, x, y, depth, color, scale);
        }

        public virtual void DrawText(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
        {
            font.DrawString(text, this, x, y, depth, color, scale);
        }
    }
}
