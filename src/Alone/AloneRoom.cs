/*
 * Room base for this game. Both constructors end in the room base class, and the light color is a
 * gray made from LightLevel, which subclasses can vary.
 */
using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class AloneRoom : Room
	{
		public static float DesiredTimeOfDay = 1.0f;

		public override PixColor LightColor
		{
			// Gray light from one level; OutsideRoom, AtticRoom and LivingRoom override that level.
			get { return new PixColor(LightLevel, LightLevel, LightLevel); }
		}
		
		/// <summary>
		/// Grid constructor: multiplies the cell by the room size, so cell (-3, 0) starts at x = -3
		/// * RoomWidth, y = 0.
		/// </summary>
		public AloneRoom(string zone, int startX, int startY, string backdropName) : this(
				zone, (float)(startX * Room.RoomWidth), (float)(startY * Room.RoomHeight), backdropName)
		{
		}
		
		public AloneRoom(string zone, float startX, float startY, string backdropName) : base(
				zone, startX, startY, backdropName)
		{
		}

		public void TurnOffLights()
		{
		}
		
		public override void Start()
		{
			base.Start();
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);
		}
	}
}
