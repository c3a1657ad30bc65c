/*
 * Indoor room base that forwards both its world-coordinate and grid-cell constructors to AloneRoom
 * and keeps AloneRoom's gray light.
 */
namespace Alone
{
	public class InsideRoom : AloneRoom
	{
		public InsideRoom(string zone, float startX, float startY, string backdropName) : base(
			zone, startX, startY, backdropName)
		{
		}
		
		public InsideRoom(string zone, int startX, int startY, string backdropName) : base(
			zone, startX, startY, backdropName)
		{
		}
	}
}
