using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// An editable copy of a PixImage's pixels. Edits stay in the copy until UpdateImageData
    /// writes them back into the image's area of its texture.
    /// </summary>
    public class PixEditableImage : PixCanvas2D<PixColor>
    {
        PixImage image;

        /// <summary>
        /// Row-major copy of the image's pixels, ImageWidth wide.
        /// </summary>
        PixColor[] data;

        /// <summary>
        /// Width of the image in pixels.
        /// </summary>
        public override int ImageWidth { get { return image.Width; } }

        /// <summary>
        /// Height of the image in pixels.
        /// </summary>
        public override int ImageHeight { get { return image.Height; } }

        /// <summary>
        /// Copies the pixels of the image. A sprite copies only its own area of the shared
        /// texture.
        /// </summary>
        public PixEditableImage(PixImage image)
        {
            this.image = image;

            // GetData covers the whole texture, ActualWidth wide; the sprite sits at XOffset,
            // YOffset inside it.
            PixColor[] textureData = image.GetData();
            data = new PixColor[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    data[x + y * image.Width] = textureData[x + image.XOffset + (y + image.YOffset) * image.ActualWidth];
                }
            }
        }

        /// <summary>
        /// Changes a pixel value to the specified color.
        /// </summary>
        public override bool SetPixel(int x, int y, PixColor color)
        {
            if (!IsInBounds(x, y))
            {
                return false;
            }

            data[x + y * image.Width] = color;
            return true;
        }

        /// <summary>
        /// Returns the value of the specified pixel, or Transparent outside the image.
        /// </summary>
        public override PixColor GetPixel(int x, int y)
        {
            if (!IsInBounds(x, y))
            {
                return PixColor.Transparent;
            }

            return data[x + y * image.Width];
        }

        /// <summary>
        /// Writes the edited pixels into the image's area of its texture. Other sprites sharing
        /// the texture are left as they are.
        /// </summary>
        public void UpdateImageData()
        {
            image.Texture.SetData<PixColor>(0,
                new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height),
                data, 0, data.Length);
        }
    }
}
