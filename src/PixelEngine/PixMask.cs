using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;

namespace PixelEngine
{
    /// <summary>
    /// Like a PixImage, but used to point to a subsection of a PixImage, or a collection of subimages.
    /// A read-only pixel or mask view over a rectangle of an image, with optional flipping.
    /// </summary>
    public class PixMask
    {
        PixImage image;
        BitArray bitMask;
        /// <summary>
        /// The row stride of the source, which is the full texture width.
        /// </summary>
        int maskSpan;
        /// <summary>
        /// X and Y come from the image offsets. Width and Height start at 0 and must be set before
        /// flipping gives correct coordinates.
        /// </summary>
        Rectangle maskRectangle;
        SpriteEffects spriteEffects;

        /// <summary>
        /// The image that this mask is for
        /// </summary>
        public PixImage Image { get { return image; } }

        /// <summary>
        /// The location and size of the mask in pixel coordinates
        /// </summary>
        public Rectangle MaskRectangle { get { return maskRectangle; } set { maskRectangle = value; } }

        /// <summary>
        /// Sprite effects to apply to the pixel color returned
        /// </summary>
        public SpriteEffects SpriteEffects { get { return spriteEffects; } set { spriteEffects = value; } }

        /// <summary>
        /// Create a PixMask that simply points to a PixImage
        /// </summary>
        /// <param name="image">the image to point to</param>
        public PixMask(PixImage image)
        {
            SetImage(image);
        }



        /// <summary>
        /// Returns ture or false whether the pixel is set in the image, based off the images mask
        /// </summary>
        /// <param name="x">the x coordinate of the pixel</param>
        /// <param name="y">the y coordinate of the pixel</param>
        /// <returns>true or false whether the pixel is masked</returns>
        public bool GetMask(int x, int y)
        {
            // A flip mirrors the coordinate inside the rectangle. For example, x 0 in a 16-wide
            // rectangle reads column 15.
            if ((this.SpriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally)
            {
                x = maskRectangle.Width - x - 1;
            }

            if ((this.SpriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
            {
                y = maskRectangle.Height - y - 1;
            }


            if (bitMask != null)
            {
                return bitMask[(x + maskRectangle.X) + (y + maskRectangle.Y) * maskSpan];
            }
            else
            {
                // Falls back to the alpha of the cached pixel, which SetImage ensures by caching.
                return image.GetPixelAbsolute(x + maskRectangle.X, y + maskRectangle.Y).A == 255;
            }
        }

        /// <summary>
        /// Gets the color of the pixel specified by the mask
        /// </summary>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>the color at the given coordinates in the mask</returns>
        public PixColor GetPixel(int x, int y)
        {
            if ((this.SpriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally)
            {
                x = maskRectangle.Width - x - 1;
            }

            if ((this.SpriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
            {
                y = maskRectangle.Height - y - 1;
            }

            if (bitMask != null)
            {
                // The bit mask has no colour, so set bits read as White and clear bits as
                // Transparent.
                if (bitMask[(x + maskRectangle.X) + (y + maskRectangle.Y) * maskSpan] == false)
                {
                    return PixColor.Transparent;
                }
                else
                {
                    return PixColor.White;
                }
            }
            else
            {
                return image.GetPixelAbsolute(x + maskRectangle.X, y + maskRectangle.Y);
            }
        }

        /// <summary>
        /// Changes the pointed to image (specified in the constructor) to another image
        /// </summary>
        /// <param name="image">the new image to point to</param>
        public void SetImage(PixImage image)
        {
            this.image = image;
            // Resets the rectangle size to 0, so any earlier MaskRectangle size is lost.
            maskRectangle = new Rectangle(image.XOffset, image.YOffset, 0, 0);
            maskSpan = image.ActualWidth;

            if (image.BitMask != null)
            {
                this.bitMask = image.BitMask;
            }
            else
            {
                // The old image's bit mask is dropped, so GetMask and GetPixel read this image.
                this.bitMask = null;
                // Caches the pixels so the alpha fallback has data. This reads back from the GPU
                // once.
                image.CacheData();
            }
        }
    }
}
