/*
 * Back-zone porch at grid cell (0, 0). It has a nineteen-tile porch fence at depth 0.01 and a
 * nineteen-tile front fence one scaled pixel before the room's width, both along EndY, plus an
 * outside window and a SatteliteDish.
 */
using AdventureLib;

namespace Alone
{
	public class Porch : OutsideRoom
	{
		public override bool HasLeftExit
		{
			// The left exit is open only while the player stands in front of FloorBack.
			get { return InGame.Instance.Player.BoundingBox.Bottom > FloorBack; }
		}

		public Porch() : base("HouseBack", 0, 0, "Porch")
		{
			TiledObject fence = new TiledObject("PorchFence", 19);
			fence.Depth = 0.01f;
			AddObject(fence, 0.0f, EndY);

			fence = new TiledObject("FrontFence", 19);
			AddObject(fence, RoomWidth - PixelEngine.PixGame.PixelScale, EndY);

			OutsideWindow window = new OutsideWindow();
			window.X = EndX - window.Width - PixelEngine.PixGame.PixelScale * 15;
			window.Y = StartY + PixelEngine.PixGame.PixelScale * 22;
			AddObject(window);

			SatteliteDish dish = new SatteliteDish();
			dish.X = StartX + PixelEngine.PixGame.PixelScale * 110;
			dish.Y = StartY + PixelEngine.PixGame.PixelScale * 8;
			AddObject(dish);
		}
	}
}
