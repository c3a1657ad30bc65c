namespace PixelEngine
{
    /// <summary>
    /// Utility for generating images.
    /// </summary>
    public class PixImageGen
    {
        /// <summary>
        /// Creates a PixImage with a single pixel in it.
        /// </summary>
        /// <param name="color">The color of the pixel.</param>
        /// <returns></returns>
        public static PixImage CreateSinglePixelImage(PixColor color)
        {
            PixColor[] data = new PixColor[1];
            // Width 1 at (0, 0) writes index 0, the only element of the one-pixel buffer.
            SetTexturePixel(data, 1, 0, 0, color);
            return PixImage.FromColorData(data, 1, 1);
        }

        /// <summary>
        /// Creates a rectangle image with an outline with width 1.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="outlineColor"></param>
        /// <param name="fillColor"></param>
        /// <returns></returns>
        public static PixImage CreateRectangleImage(int width, int height, PixColor outlineColor, PixColor fillColor)
        {
            return CreateRectangleImage(width, height, outlineColor, 1, fillColor);
        }

        /// <summary>
        /// Creates a rectangle image with an outline with the specified width.
        /// </summary>
        /// <param name="width">Rect width.</param>
        /// <param name="height">Rect height.</param>
        /// <param name="outlineColor">Color of the outline.</param>
        /// <param name="outlineWidth">Width of the outline.</param>
        /// <param name="fillColor">Color of the fill.</param>
        /// <returns></returns>
        public static PixImage CreateRectangleImage(int width, int height, PixColor outlineColor, int outlineWidth, PixColor fillColor)
        {
            // Row-major buffer, so pixel (x, y) lives at index x + y * width.
            PixColor[] data = new PixColor[width * height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // A pixel is outline when it lies within outlineWidth of any edge. For
                    // example, width 5 with outlineWidth 1 gives outline at x = 0 and x = 4 and
                    // fill at x = 1 to 3. When outlineWidth * 2 reaches width or height, no pixel
                    // is fill.
                    if (x < outlineWidth || x >= width - outlineWidth || y < outlineWidth || y >= height - outlineWidth)
                    {
                        SetTexturePixel(data, width, x, y, outlineColor);
                    }
                    else
                    {
                        SetTexturePixel(data, width, x, y, fillColor);
                    }
                }
            }

            return PixImage.FromColorData(data, width, height);
        }

        /// <summary>
        /// Creates an image that has a repeating pattern covering it.
        /// </summary>
        /// <param name="gridSize"></param>
        /// <param name="gridWidth"></param>
        /// <param name="gridHeight"></param>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <returns></returns>
        public static PixImage CreateGridImage(int gridSize, int gridWidth, int gridHeight, PixColor color1, PixColor color2)
        {
            // Size in pixels is cells times cell size. For example, gridSize 8 with gridWidth 4
            // gives a 32 pixel wide image.
            int tWidth = gridWidth * gridSize;
            int tHeight = gridHeight * gridSize;

            PixColor[] data = new PixColor[tWidth * tHeight];

            for (int gx = 0; gx < gridWidth; gx++)
            {
                for (int gy = 0; gy < gridHeight; gy++)
                {
                    // Checkerboard rule: cells whose gx + gy is even get color1. The cell at (0,
                    // 0) is always color1, and each neighbouring cell alternates.
                    bool setColor1 = (gx + gy) % 2 == 0;

                    for (int x = 0; x < gridSize; x++)
                    {
                        for (int y = 0; y < gridSize; y++)
                        {
                            if (setColor1)
                            {
                                SetTexturePixel(data, tWidth, gx * gridSize + x, gy * gridSize + y, color1);
                            }
                            else
                            {
                                SetTexturePixel(data, tWidth, gx * gridSize + x, gy * gridSize + y, color2);
                            }
                        }
                    }
                }
            }

            return PixImage.FromColorData(data, tWidth, tHeight);
        }

        /// <summary>
        /// Takes a sample image and creates a pixelated version of it using the decimation factor.
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="decimationFactor"></param>
        /// <returns></returns>
        public static PixImage GetPixelatedImage(PixImage sourceImage, int decimationFactor)
        {
            PixColor[] sourceImageData = sourceImage.GetData();

            // Integer division drops the remainder. For example, width 100 with factor 3 gives 33
            // columns, so the last source column is never sampled. A factor of zero throws, and a
            // factor larger than the image gives a zero size.
            int tWidth = sourceImage.Width / decimationFactor;
            int tHeight = sourceImage.Height / decimationFactor;

            PixColor[] data = new PixColor[tWidth * tHeight];

            for (int x = 0; x < tWidth; x++)
            {
                for (int y = 0; y < tHeight; y++)
                {
                    // Takes only the top-left source pixel of each factor-by-factor block. Nothing
                    // is averaged.
                    SetTexturePixel(data, tWidth, x, y, GetTexturePixel(sourceImageData, sourceImage.Width, x *
                        decimationFactor, y * decimationFactor));
                }
            }

            return PixImage.FromColorData(data, tWidth, tHeight);
        }

        /// <summary>
        /// Sets a specific color pixel inside 1D color array which represents a 2D image.
        /// </summary>
        public static void SetTexturePixel(PixColor[] data, int width, int x, int y, PixColor color)
        {
            // Row-major indexing. An x past width lands in the next row rather than throwing. Only
            // an index outside the whole array throws.
            data[x + y * width] = color;
        }

        /// <summary>
        /// Returns a color for a specific coordinate inside a 2D image (given by its pixel color 1D array).
        /// </summary>
        public static PixColor GetTexturePixel(PixColor[] data, int width, int x, int y)
        {
            // Uses the same row-major layout as SetTexturePixel.
            return data[x + y * width];
        }
    }
}
