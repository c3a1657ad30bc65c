/*
 * Back-zone room at grid cell -3 with a right exit, a blocked fence start, an eleven-tile fence
 * along the back floor and a flower bush near its right end.
 */
using AdventureLib;

namespace Alone
{
	public class BackRoomBack : OutsideRoom
	{
		public override float StartMoveX
		{
			// The left move limit depends on depth. In front of FloorBack the player can walk to
			// StartX; behind it she stops 54 scaled pixels before EndX.
			get { return InGame.Instance.Player.BoundingBox.Bottom > FloorBack ?
				StartX : EndX - PixelEngine.PixGame.PixelScale * 54; }
		}

		public BackRoomBack() : base("HouseBack", -3, 0, "BackRoomBack")
		{
			AddRightExit();

			SimpleObject fence = new SimpleObject("FrontFenceStartBlocked");
			fence.Depth = 0.91f;
			AddObject(fence, -PixelEngine.PixGame.PixelScale, FloorFront);

			TiledObject tiledFence = new TiledObject("FrontFence", 11, false, false);
			tiledFence.Depth = 0.91f;
			AddObject(tiledFence, PixelEngine.PixGame.PixelScale * 5, FloorBack);

			SimpleObject bush = new SimpleObject("FlowerBush");
			bush.X = EndX - PixelEngine.PixGame.PixelScale * 45;
			bush.Y = FloorBack - bush.Height;
			AddObject(bush);
		}
	}
}
