/*
 * Back outer wall of the house, holding only an OutsideWindow placed 25 scaled pixels in from the
 * right edge and 23 below the top.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class WallOutsideBack : OutsideRoom
    {
        public OutsideWindow Window { get; private set; }

        public WallOutsideBack() : base("HouseBack", -2, -1, "HouseWallBack")
        {
            //window
            Window = new OutsideWindow();
            Window.X = EndX - Window.Width - PixGame.PixelScale * 25;
            Window.Y = StartY + PixGame.PixelScale * 23;
            Window.DoorEntityYOffset = PixGame.PixelScale * 4;
            AddObject(Window);
        }
    }
}
