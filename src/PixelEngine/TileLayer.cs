/*
 * Holds one layer of a tile map as a byte grid indexed [x, y], where 0 means empty and any other
 * value n refers to tile n - 1 of the layer's TileSet. Initialize must run before use. It takes
 * the grid size from TileContext, decodes the Base64 TileData string that XML serialization
 * carries in place of the ignored grid, and picks the tile set. PreSave encodes the grid back into
 * TileData. The collision methods shift a world-space box by XOffset and YOffset into layer space,
 * convert it to an inclusive tile range and test only tiles inside the grid, while the draw
 * methods add the offsets to place tiles in the world.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
	public class TileLayer
	{
		public string Name { get; set; }
		[XmlIgnore]
		public byte[,] Tiles { get; private set; }
		public string TileData { get; set; }
		[XmlIgnore]
		public TileContext TileContext { get; set; }
		[XmlIgnore]
		public int LayerWidth
		{
			get { return TileContext.Width; }
		}
		[XmlIgnore]
		public int LayerHeight
		{
			get { return TileContext.Height; }
		}
		[XmlIgnore]
		public int XOffset { get; set; }
		[XmlIgnore]
		public float YOffset { get; set; }
		public string TileSetName { get; set; }
		[XmlIgnore]
		public TileSet TileSet { get; set; }
		public float Depth { get; set; }
		public bool IsBaseLayer { get; set; }
		public ETileLayerType LayerType { get; set; }
		[XmlIgnore]
		public bool Visible { get; set; }
		private PixMask tileMask;

		public TileLayer() 
		{
			this.Visible = true;
		}

		/// <summary>
		/// Copies the overlap of the old and new sizes and leaves new cells at 0; the old size is
		/// read from TileContext, which this method does not change.
		/// </summary>
		public void Resize(int newWidth, int newHeight)
		{
			byte[,] resized = new byte[newWidth, newHeight];
			for (int tileX=0; tileX<System.Math.Min(newWidth, TileContext.NumTilesX); ++tileX)
			{
				for (int tileY=0; tileY<System.Math.Min(newHeight, TileContext.NumTilesY); ++tileY)
				{
					resized[tileX, tileY] = Tiles[tileX, tileY];
				}
			}
			Tiles = resized;
		}
		
		public void Initialize(string defaultTileSetName, TileContext tileContext)
		{
			this.TileContext = tileContext;
			Tiles = new byte[this.TileContext.NumTilesX, this.TileContext.NumTilesY];
			if (!String.IsNullOrEmpty(TileData))
			{
				// The data is row-major, one byte per tile: with NumTilesX of 10, tile (3, 2) is
				// byte 3 + 2 * 10 = 23.
				var rawTileData = Convert.FromBase64String(TileData);
				for (int tileY = 0; tileY < TileContext.NumTilesY; ++tileY)
				{
					for (int tileX = 0; tileX < TileContext.NumTilesX; ++tileX)
					{
						Tiles[tileX, tileY] = rawTileData[tileX + tileY * TileContext.NumTilesX];
					}
				}
			}
			// Only Collision and None layers get a tile set; any other type leaves TileSet and the
			// tile mask null, so the methods that use them expect one of those two layer types.
			if (this.LayerType != ETileLayerType.Collision && LayerType != ETileLayerType.None)
			{
				this.TileSet = null;
			}
			else
			{
				if (String.IsNullOrEmpty(TileSetName))
				{
					// An empty TileSetName falls back to the default name passed in.
					this.TileSet = PixelEngine.TileContext.GetTileSet(defaultTileSetName);
				}
				else
				{
					this.TileSet = PixelEngine.TileContext.GetTileSet(TileSetName);
				}
			}
			if (this.TileSet != null)
			{
				// One mask over the whole tile image is shared, and the collision code moves its
				// MaskRectangle to each tile in turn.
				this.tileMask = new PixMask(this.TileSet.TileImage);
			}
		}

		public void PreSave()
		{
			// Uses the same row-major layout that Initialize decodes.
			var rawTileData = new byte[TileContext.NumTilesX * TileContext.NumTilesY];
			for (int tileY = 0; tileY < TileContext.NumTilesY; ++tileY)
			{
				for (int tileX = 0; tileX < TileContext.NumTilesX; ++tileX)
				{
					rawTileData[tileX + tileY * TileContext.NumTilesX] = Tiles[tileX, tileY];
				}
			}
			TileData = Convert.ToBase64String(rawTileData);
		}

		/// <summary>
		/// Takes a layer-space position; XOffset and YOffset are not subtracted here.
		/// </summary>
		public int GetTileFromWorldPosition(float x, float y)
		{
            int testTileX = (int)(x / TileContext.TileSize);
            int testTileY = (int)(y / TileContext.TileSize);
			return Tiles[testTileX, testTileY];
		}

		// This function is here to support a smooth alpha gradient at the wall edges. To keep
		//  things simple, the top-left corner must be fully clear and the right and bottom
		//  are both tiles that are fully clipping.
		public float GetInterpolatedGradientValue(float x, float y)
		{
            // Shifting by half a tile makes tileX and tileY the tile whose centre is at or before
            // the point, so the fractions blend four tile centres: with TileSize 16 and x = 40, x
            // becomes 32, tileX 2 and xpct 0.
            x -= TileContext.TileSize * 0.5f;
            y -= TileContext.TileSize * 0.5f;
			int tileX = (int)(x / TileContext.TileSize);
			int tileY = (int)(y / TileContext.TileSize);
            float xpct = (x / TileContext.TileSize) - tileX;
            float ypct = (y / TileContext.TileSize) - tileY;
			byte topLeft = Tiles[tileX, tileY];
			byte topRight = Tiles[tileX + 1, tileY];
			byte bottomLeft = Tiles[tileX, tileY + 1];
			byte bottomRight = Tiles[tileX + 1, tileY + 1];
            // A bilinear blend of the four raw tile bytes, divided by 15, so four tiles of 15 give
            // 1 and four zeros give 0.
            return PixUtil.Lerp(
                PixUtil.Lerp(topLeft, topRight, xpct),
                PixUtil.Lerp(bottomLeft, bottomRight, xpct),
                ypct) / 15f;
		}

		public bool CollidesOnlyWithTile(Pix2DCollidableObject entity, int collideTile)
        {
            return CollidesOnlyWithTile(entity.BoundingBox, collideTile);
        }
        
        public bool CollidesOnlyWithTile(Rectangle boundingBox, int collideTile)
		{
			// Moves the box into layer space; YOffset is truncated to an int here.
			boundingBox = new Rectangle(boundingBox.X - XOffset, boundingBox.Y - (int)YOffset, boundingBox.Width, boundingBox.Height);
			// Right and Bottom are exclusive edges, but the range includes the tile they fall in:
			// with TileSize 16, X 20 and Width 12 give tiles 1 through 2.
			int xStart = boundingBox.Left / TileContext.TileSize;
			int xEnd = boundingBox.Right / TileContext.TileSize;
			int yStart = boundingBox.Top / TileContext.TileSize;
			int yEnd = boundingBox.Bottom / TileContext.TileSize;
			for (int x = xStart; x <= xEnd; ++x)
			{
				for (int y = yStart; y <= yEnd; ++y)
				{
					// Tiles outside the grid are skipped, so a box lying entirely off the layer
					// returns true.
					if (x >= 0 && x <= TileContext.NumTilesX - 1 &&
						y >= 0 && y <= TileContext.NumTilesY - 1 &&
						Tiles[x, y] != collideTile)
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool CollidesWithTile(Pix2DCollidableObject entity, int collideTile)
        {
            return CollidesWithTile(entity.BoundingBox, collideTile);
        }
        
        public bool CollidesWithTile(Rectangle boundingBox, int collideTile)
		{
			boundingBox = new Rectangle(boundingBox.X - XOffset, boundingBox.Y - (int)YOffset, boundingBox.Width, boundingBox.Height);
            int xStart = boundingBox.Left / TileContext.TileSize;
            int xEnd = boundingBox.Right / TileContext.TileSize;
            int yStart = boundingBox.Top / TileContext.TileSize;
			int yEnd = boundingBox.Bottom / TileContext.TileSize;
			for (int x = xStart; x <= xEnd; ++x)
			{
				for (int y = yStart; y <= yEnd; ++y)
				{
					// Tiles outside the grid never match, so a box lying entirely off the layer
					// returns false.
					if (x >= 0 && x <= TileContext.NumTilesX - 1 &&
						y >= 0 && y <= TileContext.NumTilesY - 1 &&
						Tiles[x, y] == collideTile)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Calls collideAction once for each nonzero tile under the box, column by column, so tiles
		/// that share a value are reported again.
		/// </summary>
		public void CheckTileCollision(Pix2DCollidableObject entity, Action<int> collideAction)
        {
			Rectangle boundingBox = new Rectangle(entity.BoundingBox.X - XOffset, entity.BoundingBox.Y - (int)YOffset, entity.BoundingBox.Width, entity.BoundingBox.Height);
			int xStart = boundingBox.Left / TileContext.TileSize;
            int xEnd = boundingBox.Right / TileContext.TileSize;
            int yStart = boundingBox.Top / TileContext.TileSize;
			int yEnd = boundingBox.Bottom / TileContext.TileSize;
			for (int x = xStart; x <= xEnd; ++x)
			{
				for (int y = yStart; y <= yEnd; ++y)
				{
					if (x >= 0 && x <= TileContext.NumTilesX - 1 &&
						y >= 0 && y <= TileContext.NumTilesY - 1)
					{
						var tile = Tiles[x, y];
						if (tile > 0)
						{
							collideAction(tile);
						}
					}
				}
			}

		}

		/// <summary>
		/// Pixel-tests the mask against each non-empty tile under the box in layer space and stops
		/// at the first hit.
		/// </summary>
		public bool CheckCollision(Pix2DCollidableObject entity, PixMask mask)
		{
			Rectangle boundingBox = new Rectangle(entity.BoundingBox.X - XOffset, entity.BoundingBox.Y - (int)YOffset, entity.BoundingBox.Width, entity.BoundingBox.Height);
			int xStart = boundingBox.Left / TileContext.TileSize;
			int xEnd = boundingBox.Right / TileContext.TileSize;
			int yStart = boundingBox.Top / TileContext.TileSize;
			int yEnd = boundingBox.Bottom / TileContext.TileSize;
			for (int x = xStart; x <= xEnd; ++x)
			{
				for (int y = yStart; y <= yEnd; ++y)
				{
					if (x >= 0 && x <= TileContext.NumTilesX - 1 &&
						y >= 0 && y <= TileContext.NumTilesY - 1)
					{
						var tile = Tiles[x, y];
						if (tile != 0)
						{
							// Tile values are 1-based, so value 1 selects tile set index 0, and
							// the tile image's offsets are added to that tile's rectangle.
							Rectangle tileRect = TileSet.GetTileRectangle((byte)(tile - 1));
							tileMask.MaskRectangle = new Rectangle(
								tileRect.X + TileSet.TileImage.XOffset,
								tileRect.Y + TileSet.TileImage.YOffset,
								tileRect.Width,
								tileRect.Height);
							if (PixelCollision.IntersectPixels(
								boundingBox,
								mask,
								new Rectangle(
									x * this.TileContext.TileSize,
									y * this.TileContext.TileSize,
									this.TileContext.TileSize,
									this.TileContext.TileSize),
								tileMask))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Resets the sums, gathers them from every overlapping tile and divides them by the pixel
		/// count to give the centre.
		/// </summary>
		public void GetCollisionCenter(Pix2DCollidableObject entity, PixMask mask, out float centerX, out float centerY)
		{
			centerX = 0;
			centerY = 0;
			int numPixels = 0;
			AccumulateCollisionCenter(entity, mask, ref centerX, ref centerY, ref numPixels);
			centerX = centerX / numPixels;
			centerY = centerY / numPixels;
		}

		/// <summary>
		/// Adds to the caller's running sums, so several layers can feed one centre; unlike
		/// CheckCollision, it passes world-space rectangles by adding the offsets back.
		/// </summary>
		public void AccumulateCollisionCenter(Pix2DCollidableObject entity, PixMask mask, ref float centerX, ref float centerY, ref int numPixels)
		{
			Rectangle boundingBox = new Rectangle(entity.BoundingBox.X - XOffset, entity.BoundingBox.Y - (int)YOffset, entity.BoundingBox.Width, entity.BoundingBox.Height);
			int xStart = boundingBox.Left / TileContext.TileSize;
			int xEnd = boundingBox.Right / TileContext.TileSize;
			int yStart = boundingBox.Top / TileContext.TileSize;
			int yEnd = boundingBox.Bottom / TileContext.TileSize;
			for (int x = xStart; x <= xEnd; ++x)
			{
				for (int y = yStart; y <= yEnd; ++y)
				{
					if (x >= 0 && x <= TileContext.NumTilesX - 1 &&
						y >= 0 && y <= TileContext.NumTilesY - 1)
					{
						var tile = Tiles[x, y];
						if (tile != 0)
						{
							Rectangle tileRect = TileSet.GetTileRectangle((byte)(tile - 1));
							tileMask.MaskRectangle = new Rectangle(
								tileRect.X + TileSet.TileImage.XOffset,
								tileRect.Y + TileSet.TileImage.YOffset,
								tileRect.Width,
								tileRect.Height);
							PixelCollision.AccumulateIntersectionCenter(
								entity.BoundingBox,
								mask,
								new Rectangle(
									this.XOffset + x * this.TileContext.TileSize,
									(int)this.YOffset + y * this.TileContext.TileSize,
									this.TileContext.TileSize,
									this.TileContext.TileSize),
								tileMask,
								ref centerX, ref centerY, ref numPixels);
						}
					}
				}
			}
        }

		/// <summary>
		/// drawRectangle is in tile units and indexes Tiles directly, so it must lie inside the
		/// grid.
		/// </summary>
		public void Draw(PixColor tint, float scale, Rectangle drawRectangle)
		{
			for (int tileY = drawRectangle.Y; tileY < drawRectangle.Bottom; ++tileY)
			{
				for (int tileX = drawRectangle.X; tileX < drawRectangle.Right; ++tileX)
				{
					var tile = Tiles[tileX, tileY];
					// A base layer draws every cell: an empty cell's 0 becomes index 255 after the
					// byte cast, since 0 - 1 is -1.
					if (tile > 0 || IsBaseLayer)
					{
						// Each tile position is scaled and truncated before the offset is added.
						TileSet.Draw(
							XOffset + (int)((float)tileX * TileContext.TileSize * scale),
							YOffset + (int)((float)tileY * TileContext.TileSize * scale),
							(byte)(tile - 1),
							Depth,
							tint, scale);
					}
				}
			}
		}

        /// <summary>
        /// Draws the whole grid under the same rules as the ranged overload.
        /// </summary>
        public void Draw(PixColor tint, float scale)
        {
            for (int tileY = 0; tileY < TileContext.NumTilesY; ++tileY)
			{
				for (int tileX = 0; tileX < TileContext.NumTilesX; ++tileX)
				{
					var tile = Tiles[tileX, tileY];
					if (tile > 0 || IsBaseLayer)
					{
						TileSet.Draw(
							XOffset + (int)((float)tileX * TileContext.TileSize * scale),
							YOffset + (int)((float)tileY * TileContext.TileSize * scale),
							(byte)(tile - 1),
							Depth,
							tint, scale);
					}
				}
			}
        }

        /// <summary>
        /// Draws any given grid, such as copied data, with this layer's tile set and base-layer
        /// rule, but uses the offsets and depth passed in instead of the layer's own.
        /// </summary>
        public void DrawTiles(byte[,] tiles, int xOffset, int yOffset, float depth, PixColor tint, float scale, Rectangle drawRectangle)
        {
			for (int tileY = drawRectangle.Y; tileY < drawRectangle.Bottom; ++tileY)
			{
				for (int tileX = drawRectangle.X; tileX < drawRectangle.Right; ++tileX)
				{
					var tile = tiles[tileX, tileY];
					if (tile > 0 || IsBaseLayer)
					{
						TileSet.Draw(
							xOffset + (int)((float)tileX * TileContext.TileSize * scale),
							yOffset + (int)((float)tileY * TileContext.TileSize * scale),
							(byte)(tile - 1),
							depth,
							tint, scale);
					}
				}
			}
        }
	}
}
