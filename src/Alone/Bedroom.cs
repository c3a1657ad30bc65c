/*
 * Builds the player's bedroom with a bed, a painting, a mirror dresser and three collectible
 * kittens. The constructor also refills the shared InGame kitten list, so building another Bedroom
 * replaces the kittens tracked there. When the room starts with the player inside, Start waits
 * until the player's feet have come down to FloorBack. Only then does it give the player's
 * one-time line about the kittens.
 */
using AdventureLib;
using PixelEngine;

using Alone;

namespace Alone
{
    public class Bedroom : InsideRoom
    {
        /// <summary>
        /// Set after the kitten line is spoken once, so that later starts of this room stay silent.
        /// </summary>
        bool saidText;

        public Bedroom() : base("HouseFront", 0, -29f * PixGame.PixelScale, "Bedroom")
        {
            //bed
            Bed bed = new Bed();
            bed.X = StartX + 10 * PixGame.PixelScale;
            bed.Y = FloorMid - bed.Height;
            AddObject(bed);

            //painting, girl back of boy
            var paint = new SimpleObject("PaintingGirlBedroom");
            paint.X = StartX + 45 * PixGame.PixelScale;
            paint.Y = FloorBack - 20 * PixGame.PixelScale;
            AddObject(paint);

            //dresser
            var dresser = new InteractableEntity("Dresser");
            dresser.Name = "Mirror";
            dresser.LookAtString = "Looking good!";
            dresser.X = StartX + 75 * PixGame.PixelScale;
            dresser.Y = FloorBack - dresser.Height;
            AddObject(dresser);
            
            //add kittens that can be collected
            InGame.Instance.Kittens.Clear();

            // The list is cleared just above, so it ends up holding exactly these three kittens.
            // All three are placed at the same spot on FloorMid.
            for (int i = 0; i < 3; i++)
            {
                Kitten kitten = new Kitten();
                kitten.X = StartX + 20 * PixGame.PixelScale;
                kitten.Y = FloorMid - kitten.Height;
                AddObject(kitten);
                InGame.Instance.Kittens.Add(kitten);
            }
        }

        public override void Start()
        {
            base.Start();

            // If the player is elsewhere when the room starts, nothing here runs and saidText
            // stays unset.
            if (AdventureGameState.Instance.Player.Room == this)
            {
                //only care about this logic when the player is in the room
                if (InGame.Instance.Player.BoundingBox.Bottom < FloorBack)
                {
                    //player is still too high up, so want to keep detecting player start in update
                    firstStart = true;
                }
                else
                {
                    // Reached only once the player's bounding box bottom is at or below FloorBack.
                    if (!saidText)
                    {
                        InGame.Instance.Player.SayText("I don't want kittens right now.\nI just want peace and quiet...", 4);
                        saidText = true;
                    }
                }
            }
        }

        public override void Stop()
        {
            base.Stop();
        }
    }
}
