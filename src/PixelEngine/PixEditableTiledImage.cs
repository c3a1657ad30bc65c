using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A multiple tiled image that can be modified at runtime.
    /// </summary>
    public class PixEditableTiledImage : PixCanvas2D<PixColor>
    {
        /// <summary>
        /// Every tile is a full tileWidth by tileHeight. Edge tiles may therefore extend past width
        /// and height.
        /// </summary>
        int tileWidth;
        int tileHeight;
        int numTilesX;
        int numTilesY;

        int width;
        int height;

        PixImage[,] images;
        /// <summary>
        /// Mirrors membership in dirtyImages, so each tile is queued at most once between updates.
        /// </summary>
        bool[,] dirty;

        /// <summary>
        /// Width of the image in pixels.
        /// </summary>
        public override int ImageWidth { get { return width; } }

        /// <summary>
        /// Height of the image in pixels.
        /// </summary>
        public override int ImageHeight { get { return height; } }

        /// <summary>
        /// Rectangle which bounds the image.
        /// </summary>
        public override Rectangle ImageRectangle
        {
            get { return new Rectangle(0, 0, width, height); }
        }

        /// <summary>
        /// Tiles are queued in the order of their first edit. UpdateDirtyImages consumes them from
        /// the front.
        /// </summary>
        List<Point> dirtyImages = new List<Point>();
        List<Point> toDelete = new List<Point>();

        /// <summary>
        /// Initializes an editable tiled image.
        /// </summary>
        /// <param name="width">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        /// <param name="tileWidth">Width of each tile.</param>
        /// <param name="tileHeight">Height of each tile.</param>
        public PixEditableTiledImage(int width, int height, int tileWidth, int tileHeight)
        {
            this.width = width;
            this.height = height;
            this.tileWidth = tileWidth;
            this.tileHeight = tileHeight;

            // Ceiling gives partial edge areas a tile of their own. For example, width 100 with
            // tileWidth 32 gives 4 tiles, and the last covers x 96 to 127 with 28 columns outside
            // the image.
            numTilesX = (int)Math.Ceiling((float)width / tileWidth);
            numTilesY = (int)Math.Ceiling((float)height / tileHeight);

            this.images = new PixImage[numTilesX, numTilesY];
            this.dirty = new bool[numTilesX, numTilesY];

            for (int x = 0; x < numTilesX; x++)
            {
                for (int y = 0; y < numTilesY; y++)
                {
                    images[x, y] = new PixImage(tileWidth, tileHeight, true);
                }
            }
        }

        /// <summary>
        /// Changes a pixel value to the specified color.
        /// </summary>
        public override bool SetPixel(int x, int y, PixColor color)
        {
            // Returns false without touching any tile when IsInBounds rejects the point.
            if (!IsInBounds(x, y))
            {
                return false;
            }

            // Splits the coordinate into tile and pixel within the tile. For example, tileWidth 32
            // and x = 70 give tile 2, column 6.
            int imageIndexX = x / tileWidth;
            int imagePixelX = x % tileWidth;

            int imageIndexY = y / tileHeight;
            int imagePixelY = y % tileHeight;

            images[imageIndexX, imageIndexY].SetPixel(imagePixelX, imagePixelY, color);
            // Queues the tile only on its first edit since the last update, so repeated writes add
            // one entry.
            if (dirty[imageIndexX, imageIndexY] == false)
            {
                dirtyImages.Add(new Point(imageIndexX, imageIndexY));
                dirty[imageIndexX, imageIndexY] = true;
            }

            return true;
        }

        /// <summary>
        /// Changes a pixel value to the pen color.
        /// </summary>
        public override bool SetPixel(int x, int y)
        {
            if (!IsInBounds(x, y))
            {
                return false;
            }

            int imageIndexX = x / tileWidth;
            int imagePixelX = x % tileWidth;

            int imageIndexY = y / tileHeight;
            int imagePixelY = y % tileHeight;

            images[imageIndexX, imageIndexY].SetPixel(imagePixelX, imagePixelY, penColor);
            if (dirty[imageIndexX, imageIndexY] == false)
            {
                dirtyImages.Add(new Point(imageIndexX, imageIndexY));
                dirty[imageIndexX, imageIndexY] = true;
            }

            return true;
        }

        /// <summary>
        /// Returns the value of the specified pixel.
        /// </summary>
        public override PixColor GetPixel(int x, int y)
        {
            if (!IsInBounds(x, y))
            {
                // Out-of-bounds reads yield Transparent instead of throwing.
                return PixColor.Transparent;
            }

            int imageIndexX = x / tileWidth;
            int imagePixelX = x % tileWidth;

            int imageIndexY = y / tileHeight;
            int imagePixelY = y % tileHeight;

            return images[imageIndexX, imageIndexY].GetPixel(imagePixelX, imagePixelY);
        }

        /// <summary>
        /// Call this after editing the image to update the image's texture.
        /// </summary>
        /// <param name="maxTilesToUpdate">Maximum number of tiles to update. Pass 0 to update all tiles.</param>
        public void UpdateDirtyImages(int maxTilesToUpdate)
        {
            // With a limit, unprocessed tiles stay queued and dirty for the next call. This
            // spreads the texture updates over several frames.
            int updatedTiles = 0;
            foreach (Point point in dirtyImages)
            {
                images[point.X, point.Y].UpdateImageData();
                dirty[point.X, point.Y] = false;
                toDelete.Add(point);
                updatedTiles++;
                // Zero or a negative limit means every queued tile is updated.
                if (maxTilesToUpdate > 0 && updatedTiles == maxTilesToUpdate)
                {
                    break;
                }
            }

            // Removal happens after the loop because changing a List during foreach throws. The
            // processed tiles are exactly the first updatedTiles entries.
            dirtyImages.RemoveRange(0, updatedTiles);
            toDelete.Clear();
        }

        /// <summary>
        /// Draws the image at the specified location using the graphics context.
        /// </summary>
        public void Draw(Pix2DGraphicsContext context, float xOffset, float yOffset, float depth, PixColor color, float scale)
        {
            for (int x = 0; x < numTilesX; x++)
            {
                for (int y = 0; y < numTilesY; y++)
                {
                    // Tile offsets are multiplied by scale so scaled tiles still meet edge to
                    // edge. xOffset and yOffset themselves are not scaled.
                    context.DrawImage(images[x, y], 
                        xOffset + (x * tileWidth) * scale, 
                        yOffset + (y * tileHeight) * scale,
                        depth, color, scale);
                }
            }
        }

        /// <summary>
        /// Release the resources for the image.
        /// </summary>
        public void Destroy()
        {
            for (int x = 0; x < numTilesX; x++)
            {
                for (int y = 0; y < numTilesY; y++)
                {
                    images[x, y].Destroy();
                }
            }
        }
    }
}
