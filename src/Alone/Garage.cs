/*
 * Back-zone garage at grid cell -1 that owns the garage door other rooms check. Its left exit and
 * left blocking both need the player in front of FloorBack and the door open; the right exit needs
 * only the first. The constructor places the car, the door and a wall switch that toggles the
 * door. It also adds shelves with a lamp, a fridge whose item depends on the kids-only flag, and a
 * coat rack holding the raincoat.
 */
using Microsoft.Xna.Framework;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class Garage : InsideRoom
	{
		public GarageDoor GarageDoor { get; private set; }

		public override bool HasLeftExit
		{
			get { return InGame.Instance.Player.BoundingBox.Bottom > FloorBack &&
					GarageDoor.Open; }
		}

		public override bool HasObjectLeft()
		{
			// Uses the same rule as HasLeftExit, so the closed door blocks exactly where the exit
			// would be.
			return HasLeftExit;
		}

		public override bool HasRightExit
		{
			get { return InGame.Instance.Player.BoundingBox.Bottom > FloorBack; }
		}

		public Garage() : base("HouseBack", -1, 0, "Garage")
		{
			SimpleObject car = new SimpleObject("Car");
			car.X = StartX + PixGame.PixelScale * 10;
			car.Y = FloorMid - car.Height;
			AddObject(car);

			GarageDoor = new GarageDoor();
			// Placed left of StartX by its own width, then 2 scaled pixels back in, so the door
			// sits on the room's left edge with its bottom on FloorFront.
			GarageDoor.X = StartX - GarageDoor.Width + PixGame.PixelScale * 2;
			GarageDoor.Y = FloorFront - GarageDoor.Height;
			AddObject(GarageDoor);

			// Add the door control switch

			WallSwitch doorSwitch = new WallSwitch();
			doorSwitch.ActionString = "Use Door Control";
			// The closure reads the GarageDoor property when pressed, clicking and toggling
			// whichever door the garage holds at that moment.
			doorSwitch.SwitchAction = delegate()
			{
				GarageDoor.PlaySound("Click");
				GarageDoor.Toggle();
			};
			doorSwitch.X = StartX + PixGame.PixelScale * 55;
			doorSwitch.Y = FloorBack - PixGame.PixelScale * 10;
			AddObject(doorSwitch);

			// Add shelves with stuff on them.

			Shelves shelves = new Shelves();
			shelves.X = StartX + PixGame.PixelScale * 62;
			shelves.Y = FloorBack - shelves.Height;
			AddObject(shelves);

			// Add a fridge with something in it

			Fridge fridge = new Fridge();
			fridge.X = StartX + PixGame.PixelScale * 86;
			fridge.Y = FloorBack - fridge.Height;
			AddObject(fridge);
			if (AloneGame.IsKidsOnly)
			{
				fridge.AddItem(new IceCream(), true);
			}
			else
			{
				fridge.AddItem(new WineBottle(), true);
			}

			// Add lamp to shelves

			shelves.AddItem(new Lamp(), true);

			// Add coat rack with coat.

			CoatRack coatRack = new CoatRack();
			AddObject(coatRack, PixGame.PixelScale * 100, FloorBack);
			// The coat rack is filled through the room after it is added, while the fridge and
			// shelves take their items directly.
			AddItemToContainer(new RainCoat(), coatRack);
		}
	}
}
