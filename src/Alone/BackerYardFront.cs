using AdventureLib;

namespace Alone
{
	public class BackerYardFront : OutsideRoom
	{
		/// <summary>
		/// Starts 57 scaled pixels into the fourth room, not on the grid, so the float constructor
		/// is used.
		/// </summary>
		public BackerYardFront() : base("HouseFront", RoomWidth * 3 + PixelEngine.PixGame.PixelScale * 57,
				0f, "FrontYard")
		{
			AdventureLib.TiledObject fence = new AdventureLib.TiledObject("FrontFence", 11, false, false);
			fence.Depth = 0.91f;

			SimpleObject endFence = new AdventureLib.SimpleObject("FrontFenceEndBlocked");
			endFence.Depth = 0.91f;
			// Blocked end set 66 scaled pixels in.
			AddObject(endFence, PixelEngine.PixGame.PixelScale * 66, FloorFront);

			AddObject(fence, 0.0f, FloorBack);
		}
	}
}
