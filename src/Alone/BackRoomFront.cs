/*
 * Front-zone room at grid cell (3, 0) whose right move limit is 55 scaled pixels past StartX.
 */
namespace Alone
{
	public class BackRoomFront : InsideRoom
	{
		public BackRoomFront() : base("HouseFront", 3, 0, "BackRoomFront")
		{
			EndMoveX = StartX + PixelEngine.PixGame.PixelScale * 55;
		}
	}
}
