/*
 * Builds the dining room, with a grandfather clock exposed as Clock, a dining table holding the
 * comic book, four chairs around it, a sunset painting, and a cupboard holding the vase. The
 * chairs are positioned from the table's X and width rather than from StartX, so they move with
 * the table.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class DiningRoom : InsideRoom
    {
        /// <summary>
        /// Publicly readable, private setter.
        /// </summary>
        public GrandfatherClock Clock { get; private set; }

        public DiningRoom() : base("HouseFront", 2, 0, "DiningRoom")
        {
            //clock
            Clock = new GrandfatherClock();
            Clock.X = StartX + PixGame.PixelScale * 10;
            Clock.Y = FloorMid - Clock.Height;
            AddObject(Clock);

            //dining table
            var table = new DiningTable();
            table.X = StartX + PixGame.PixelScale * 35;
            table.Y = FloorMid - table.Height;
            AddObject(table);

            // The table is already in the room when it receives the comic book.
            table.AddItem(new ComicBook());

            //chair, left
            var chair = new SimpleObject("ChairLeft");
            // Each chair's depth is 0.01 above the table's, which keeps all four chairs on the
            // same layer relative to the table.
            chair.Depth = table.Depth + 0.01f;
            // The left chair sits two scaled pixels left of the table's X.
            chair.X = table.X - PixGame.PixelScale * 2;
            chair.Y = FloorMid - chair.Height;
            AddObject(chair);

            //chair, right
            chair = new SimpleObject("ChairRight");
            chair.Depth = table.Depth + 0.01f;
            // Lines the chair up with the table's right edge, four scaled pixels inside it. For
            // example, a table at X 140 and 120 wide with a scale of 4 gives 244.
            chair.X = table.X + table.Width - PixGame.PixelScale * 4;
            chair.Y = FloorMid - chair.Height;
            AddObject(chair);

            //chair, center
            chair = new SimpleObject("ChairCenter");
            chair.Depth = table.Depth + 0.01f;
            // The two center chairs are 10 and 20 scaled pixels in from the table's X.
            chair.X = table.X + PixGame.PixelScale * 10;
            chair.Y = FloorMid - chair.Height;
            AddObject(chair);

            // Reusing the variable leaves the earlier chairs in the room, since each was already
            // passed to AddObject.
            chair = new SimpleObject("ChairCenter");
            chair.Depth = table.Depth + 0.01f;
            chair.X = table.X + PixGame.PixelScale * 20;
            chair.Y = FloorMid - chair.Height;
            AddObject(chair);

            //sunset painting
            var paint = new SimpleObject("PaintingSunset");
            paint.X = StartX + PixGame.PixelScale * 45;
            paint.Y = FloorBack - PixGame.PixelScale * 30;
            AddObject(paint);

            //cupboard
            Cupboard cupboard = new Cupboard();
            cupboard.X = StartX + PixGame.PixelScale * 85;
            // This cupboard stands on FloorMid, unlike the parents' and brother's cupboards on
            // FloorBack.
            cupboard.Y = FloorMid - cupboard.Height;
            AddObject(cupboard);

            cupboard.AddItem(new Vase());
        }
    }
}
