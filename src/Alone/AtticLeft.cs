/*
 * Sets up the left attic room with a right exit, a chair that holds the yarn, and a pile of crates
 * that can only be looked at, all placed at FloorMid.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class AtticLeft : AtticRoom
    {
        public AtticLeft() : base("HouseFront", 0, -PixGame.PixelScale * 77, "RoofLeft")
        {
            AddRightExit();
            // Moves the walking start seven scaled pixels in from the room's start edge.
            StartMoveX = StartX + PixGame.PixelScale * 7;

            //chair, yarn
            var chair = new Chair();
            AddObject(chair, PixGame.PixelScale * 30, FloorMid);

            var yarn = new Yarn();
            chair.AddItem(yarn);

            //crates
            var crates = new InteractableEntity("Crates");
            crates.Name = "Crates";
            crates.LookAtString = "A pile of crates.\nNo more, no less.";
            AddObject(crates, PixGame.PixelScale * 60, FloorMid);
        }
    }
}
