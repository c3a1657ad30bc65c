/*
 * Builds the laundry room with detergent, a furnace, a washing machine and a clothes dryer, each
 * set on a floor line and spaced by scaled offsets from StartX.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class LaundryRoom : InsideRoom
    {
        public LaundryRoom() : base("HouseFront", 2, 1, "LaundryRoom")
        {
            //detergent
            Detergent detergent = new Detergent();
            detergent.X = StartX + PixGame.PixelScale * 5;
            detergent.Y = FloorMid - detergent.Height;
            // The detergent records its floor level, which it lands on when it falls.
            detergent.FloorLevel = FloorMid;
            AddObject(detergent);

            //furnace
            Furnace furnace = new Furnace();
            furnace.X = StartX + PixGame.PixelScale * 20;
            // The furnace stands on FloorFront, while the detergent, washer and dryer use
            // FloorMid.
            furnace.Y = FloorFront - furnace.Height;
            AddObject(furnace);

            //washing machine
            WashingMachine washer = new WashingMachine();
            washer.X = StartX + PixGame.PixelScale * 60;
            washer.Y = FloorMid - washer.Height;
            AddObject(washer);

            //clothes dryer
            ClothesDryer dryer = new ClothesDryer();
            dryer.X = StartX + PixGame.PixelScale * 85;
            dryer.Y = FloorMid - dryer.Height;
            AddObject(dryer);
        }
    }
}
