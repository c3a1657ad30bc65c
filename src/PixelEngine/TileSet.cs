using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A tile sheet image cut into square tiles, numbered row-major from 0. Layers store tile
    /// values 1-based, so value v is sheet index v-1.
    /// </summary>
    public class TileSet
    {
        int tileSize;

        /// <summary>
        /// The sheet image holding every tile.
        /// </summary>
        public PixImage TileImage { get; private set; }

        /// <summary>
        /// Number of tile columns in the sheet.
        /// </summary>
        public int NumTilesX { get; private set; }

        /// <summary>
        /// Number of tile rows in the sheet.
        /// </summary>
        public int NumTilesY { get; private set; }

        /// <summary>
        /// Cuts the image into tileSize squares; a partial column or row at the edge is left out.
        /// </summary>
        public TileSet(PixImage tileImage, int tileSize)
        {
            this.TileImage = tileImage;
            this.tileSize = tileSize;
            NumTilesX = tileImage.Width / tileSize;
            NumTilesY = tileImage.Height / tileSize;
        }

        /// <summary>
        /// Returns the 1-based tile value of the sheet cell at column x, row y. With 16 columns,
        /// cell (1, 1) gives 18.
        /// </summary>
        public byte GetTile(int x, int y)
        {
            return (byte)(1 + x + y * NumTilesX);
        }

        /// <summary>
        /// Returns the area of the 0-based tile index inside TileImage (not counting the image's
        /// own offset in its texture).
        /// </summary>
        public Rectangle GetTileRectangle(byte index)
        {
            return new Rectangle((index % NumTilesX) * tileSize, (index / NumTilesX) * tileSize, tileSize, tileSize);
        }

        /// <summary>
        /// Draws the 0-based tile index at x, y through the current 2D scene.
        /// </summary>
        public void Draw(float x, float y, byte tile, float depth, PixColor color, float scale)
        {
            Rectangle tileRectangle = GetTileRectangle(tile);
            PixGame2D.Instance.Scene.DrawImage(TileImage, x, y, depth, ref tileRectangle, color, scale);
        }
    }
}
