/*
 * Back-zone yard at grid cell -2 with a left exit, a ladder and two flower bushes; the way right
 * into the garage depends on the garage door.
 */
using AdventureLib;

namespace Alone
{
	public class Backyard : OutsideRoom
	{
		public override bool HasRightExit
		{
			// The right exit opens only when the player is in front of FloorBack and the Garage
			// room's door shows its open frame.
			get { return InGame.Instance.Player.BoundingBox.Bottom > FloorBack &&
					((Garage)InGame.Instance.GetRoom("Garage")).GarageDoor.Open; }
		}

		public Backyard() : base("HouseBack", -2, 0, "Backyard")
		{
			AddLeftExit();

			Ladder ladder = new Ladder();
			ladder.X = StartX + PixelEngine.PixGame.PixelScale * 50;
			ladder.Y = FloorMid - ladder.Height;
			AddObject(ladder);

			SimpleObject bush = new SimpleObject("FlowerBush");
			bush.X = StartX + PixelEngine.PixGame.PixelScale * 40;
			bush.Y = FloorBack - bush.Height;
			AddObject(bush);

			bush = new SimpleObject("FlowerBush");
			bush.X = StartX + PixelEngine.PixGame.PixelScale * 90;
			bush.Y = FloorBack - bush.Height;
			AddObject(bush);
		}

		public override bool HasObjectRight(float y)
		{
			// Reports a blocking object on the right for y beyond EndY minus 27 scaled pixels, but
			// only while the garage door is open.
			return y > EndY - PixelEngine.PixGame.PixelScale * 27 &&
					((Garage)InGame.Instance.GetRoom("Garage")).GarageDoor.Open;
		}
	}
}
