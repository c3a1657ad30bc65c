/*
 * Builds the brother's bedroom in the HouseBack zone, with a side window, his bed, a poster,
 * pyjamas and a cupboard holding the RC car. On a first start, Start wakes the brother. On every
 * start, it puts the bed into its sleeping animation whenever Brother.Instance.InBed is true.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class BedroomBrother : InsideRoom
    {
        /// <summary>
        /// Readable from outside with a private setter. Start uses it to switch the bed to the
        /// sleeping sequence.
        /// </summary>
        public BrotherBed BrotherBed { get; private set; }

        public BedroomBrother() : base("HouseBack", -Room.RoomWidth, -29f * PixGame.PixelScale, "BedroomBrother")
        {
            //window
            SideWindow win = new SideWindow();
            // Puts the window to the left of StartX, with its right edge three scaled pixels past
            // the room's start. For example, with StartX 0, a width of 40 and a scale of 4, X is
            // -28 and the right edge is 12.
            win.X = StartX - win.Width + PixGame.PixelScale * 3;
            win.Y = FloorBack - win.Height - PixGame.PixelScale * 2;
            AddObject(win);

            //bed
            BrotherBed = new BrotherBed();
            BrotherBed.X = StartX + 10 * PixGame.PixelScale;
            BrotherBed.Y = FloorMid - BrotherBed.Height;
            AddObject(BrotherBed);

            //kung fu poster
            var poster = new InteractableEntity();
            poster.InitializeFromSimpleImage("KungFuPoster");
            poster.Name = "Poster";
            poster.LookAtString = "\"Kung Fu FIGHT!\"\nMy brother is\npretty good at it.";
            // Unlike the other objects, the poster goes through AddObject with an x of 35 scaled
            // pixels and a y 5 scaled pixels above FloorBack.
            AddObject(poster, 35 * PixGame.PixelScale, FloorBack - 5 * PixGame.PixelScale);
            
            //pyjamas
            Pyjamas pyjamas = new Pyjamas();
            pyjamas.X = StartX + 30 * PixGame.PixelScale;
            pyjamas.Y = FloorMid - pyjamas.Height;
            AddObject(pyjamas);

            //cupboard
            Cupboard cupboard = new Cupboard();
            cupboard.X = StartX + 100 * PixGame.PixelScale;
            cupboard.Y = FloorBack - cupboard.Height;
            AddObject(cupboard);

            cupboard.AddItem(new RCCarAsItem());
        }

        public override void Start()
        {
            base.Start();

            // firstStart comes from the base room class and is checked after base.Start() has run.
            if (firstStart)
            {
                //brother wakes up if the player enters his room
                Brother.Instance.Activate();
            }

            //if brother is back in bed when player comes back, immediately show him asleep
            if (Brother.Instance.InBed)
            {
                // Compares the current sequence name first, so a bed already showing him asleep is
                // not restarted.
                if (BrotherBed.Animation.CurrentSequence.Name != "BrotherAsleep")
                    BrotherBed.Animation.PlaySequence("BrotherAsleep");
            }
        }
    }
}
