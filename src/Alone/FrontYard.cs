/*
 * Builds the front yard with the neighbor Peabody, a fence, flowering plants, a sprinkler, a dog
 * house and Mr Pickles. Most of these objects rest on NextYardGroundLevel instead of the room's
 * floor lines. The sprinkler is linked to both the neighbor and the dog, and the neighbor is
 * linked back to the sprinkler. These links let those objects reach each other without looking
 * them up.
 */
using AdventureLib;

using Alone;
using PixelEngine;

namespace Alone
{
    public class FrontYard : OutsideRoom
    {
        public Peabody Neighbor { get; private set; }

        /// <summary>
        /// Ground line of the neighboring yard, four scaled pixels above EndY. The fence, neighbor,
        /// sprinkler, dog house and dog are placed relative to it.
        /// </summary>
        public float NextYardGroundLevel { get; private set; }

        public FrontYard() : base("HouseFront", -1, 0, "FrontYard")
        {
            AddLeftExit();

            NextYardGroundLevel = EndY - PixGame.PixelScale * 4;

            //the neighbor is always mowing
            PlayerSayText = "Mr. Peabody is always mowing.\nHe's so annoying!";

            //front fence
            var fence = new TiledObject("FrontFence", 19);
            fence.Depth = 0.91f;
            // The tiled fence starts at x 0 on the neighboring ground line, with depth 0.91.
            AddObject(fence, 0, NextYardGroundLevel);

            //peabody
            Neighbor = new Peabody();
            // Placed 60 scaled pixels left of EndX, standing on the neighboring ground line.
            Neighbor.X = EndX - PixGame.PixelScale * 60;
            Neighbor.Y = NextYardGroundLevel - Neighbor.Height;
            AddObject(Neighbor);

            //bush
            var bush = new SimpleObject("FlowerBush");
            bush.X = StartX + PixGame.PixelScale * 5;
            bush.Y = FloorBack - bush.Height;
            // The bushes and tree share depth 0.94, and the dog house uses 0.95.
            bush.Depth = 0.94f;
            AddObject(bush);

            //flower tree
            FloweringTree tree = new FloweringTree();
            tree.X = StartX + PixGame.PixelScale * 40;
            tree.Y = FloorBack - tree.Height;
            tree.Depth = 0.94f;
            AddObject(tree);

            //bush
            bush = new SimpleObject("FlowerBush");
            bush.X = StartX + PixGame.PixelScale * 60;
            bush.Y = FloorBack - bush.Height;
            bush.Depth = 0.94f;
            AddObject(bush);

            //sprinkler
            Sprinkler sprinkler = new Sprinkler();
            sprinkler.X = StartX + PixGame.PixelScale * 90;
            sprinkler.Y = NextYardGroundLevel - sprinkler.Height;
            AddObject(sprinkler);
            // Two-way link: the sprinkler holds the neighbor, and the neighbor holds the
            // sprinkler.
            sprinkler.Neighbor = Neighbor;
            Neighbor.Sprinkler = sprinkler;

            //dog house
            DogHouse house = new DogHouse();
            house.X = StartX + PixGame.PixelScale * 95;
            house.Y = NextYardGroundLevel - house.Height;
            house.Depth = 0.95f;
            AddObject(house);

            //mr pickles
            MrPickles pickles = new MrPickles();
            // The dog starts four scaled pixels to the right of the dog house's X.
            pickles.X = house.X + PixGame.PixelScale * 4;
            pickles.Y = NextYardGroundLevel - pickles.Height;
            AddObject(pickles);
            // The dog is linked to the sprinkler only, not to the neighbor.
            sprinkler.Dog = pickles;
        }
    }
}
