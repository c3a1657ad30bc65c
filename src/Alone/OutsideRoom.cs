/*
 * Outdoor room base whose light level is the game's time-of-day light level, so AloneRoom's gray
 * light follows the time of day.
 */
namespace Alone
{
	public class OutsideRoom : AloneRoom
	{
		public override float LightLevel
		{
			get { return InGame.Instance.TimeOfDayColor.LightLevel; }
		}
		
		public OutsideRoom(string zone, float startX, float startY, string backdropName) : base(
			zone, startX, startY, backdropName)
		{
		}
		
		public OutsideRoom(string zone, int startX, int startY, string backdropName) : base(
			zone, startX, startY, backdropName)
		{
		}
	}
}
