/*
 * Bundles a level's name, tile context, background colour and tile layers.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PixelEngine
{
	public class TileLevel
	{
		public string Name { get; set; }
		public TileContext TileContext { get; set; }
		public PixColor BackgroundColor { get; set; }
		public List<TileLayer> TileLayers { get; set; }
	}
}
