/*
 * Front-zone room at grid cell (3, 1) with a left exit, whose right move limit is 55 scaled pixels
 * past StartX.
 */
namespace Alone
{
	public class BackRoomBasement : InsideRoom
	{
		public StairsUp StairsUp { get; private set; }

		public BackRoomBasement() : base("HouseFront", 3, 1, "BackRoomBasement")
		{
			AddLeftExit();
			EndMoveX = StartX + PixelEngine.PixGame.PixelScale * 55;
		}
	}
}
