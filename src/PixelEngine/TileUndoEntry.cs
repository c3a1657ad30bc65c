/*
 * Holds undo data as a layer index, X1, X2 and Y coordinates and one tile byte, and copied regions
 * as a width, a height and one tile grid per layer.
 */
using System.Collections.Generic;

namespace PixelEngine
{
    public class TileUndoEntry
    {
        public byte Layer { get; set; }
        public ushort X1 { get; set; } // x where the change started in this layer
        public ushort X2 { get; set; }
        public ushort Y { get; set; }
        public byte Tile { get; set; }
    }

    public class CopyData
    {
		public int Width { get; set; }
        public int Height { get; set; }
        public List<byte[,]> Layers { get; set; }

        public CopyData()
        {
			Layers = new List<byte[,]>();
        }
    }
}
