using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// Size of a tile level: its tile grid, the tile size in pixels and the draw scale. It is
    /// saved with the level.
    /// </summary>
    public class TileContext
    {
        /// <summary>
        /// Tile sets already built, by image name, so every layer naming a sheet shares one
        /// TileSet.
        /// </summary>
        static Dictionary<string, TileSet> tileSets = new Dictionary<string, TileSet>();

        public int NumTilesX { get; set; }
        public int NumTilesY { get; set; }

        /// <summary>
        /// Width and height of one tile, in unscaled pixels.
        /// </summary>
        public int TileSize { get; set; }

        public float Scale { get; set; }

        /// <summary>
        /// Width of the level in drawn pixels: NumTilesX tiles of TileSize at Scale.
        /// </summary>
        public int Width
        {
            get { return (int)(NumTilesX * TileSize * Scale); }
        }

        /// <summary>
        /// Height of the level in drawn pixels: NumTilesY tiles of TileSize at Scale.
        /// </summary>
        public int Height
        {
            get { return (int)(NumTilesY * TileSize * Scale); }
        }

        public TileContext()
        {
            Scale = 1;
        }

        /// <summary>
        /// Returns the tile set cut from the game image of that name, or null if there is no such
        /// image. The tile size is the image's SpriteWidth, or its whole width when that is 0.
        /// </summary>
        public static TileSet GetTileSet(string tileSetName)
        {
            TileSet tileSet;
            if (!tileSets.TryGetValue(tileSetName, out tileSet))
            {
                PixImage image = PixGame.Instance.GetImage(tileSetName);
                if (image == null)
                {
                    return null;
                }

                tileSet = new TileSet(image, image.SpriteWidth > 0 ? image.SpriteWidth : image.Width);
                tileSets[tileSetName] = tileSet;
            }
            return tileSet;
        }
    }
}
