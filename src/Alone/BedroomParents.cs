/*
 * Builds the parents' bedroom: a window, a cupboard holding the clock key, an open dresser holding
 * the phone dock, and the bed. Each update while the player is in the room, Update checks whether
 * the player is sneaking without the music's cover. That means the dock is docked with music off,
 * mom is not already speaking, the player has no slippers, and the player is more than 20 scaled
 * pixels from the dock. In that case the player freezes and mom wakes and speaks. A callback then
 * unfreezes the player and gives her reply.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class BedroomParents : InsideRoom
    {
        public InsideWindow Window { get; private set; }

        public BedroomParents() : base("HouseFront", 2, -1, "BedroomParents")
        {
            //window
            Window = new InsideWindow();
            Window.X = StartX + PixGame.PixelScale * 25;
            Window.Y = StartY + PixGame.PixelScale * 23;
            Window.DoorEntityYOffset = PixGame.PixelScale * 4;
            AddObject(Window);

            //cupboard
            Cupboard cupboard = new Cupboard();
            cupboard.X = StartX + PixGame.PixelScale * 50;
            cupboard.Y = FloorBack - cupboard.Height;
            AddObject(cupboard);

            // The cupboard is added to the room before it receives its item.
            cupboard.AddItem(new ClockKey());

            //dresser
            var dresser = new ItemContainer();
            dresser.Image = PixGame.Instance.GetImage("DresserParents");
            // The dresser starts open, and its item sits 11 scaled pixels lower than the default.
            dresser.Open = true;
            dresser.ItemYOffset = PixGame.PixelScale * 11;

            dresser.X = StartX + PixGame.PixelScale * 70;
            dresser.Y = FloorBack - dresser.Height;
            AddObject(dresser);

            //phone dock, music on
            AddItemToContainer(new PhoneDock(), dresser);

            //bed
            var bed = new SimpleObject("BedParents");
            // Right-aligns the bed ten scaled pixels in from EndX.
            bed.X = EndX - bed.Width - PixGame.PixelScale * 10;
            bed.Y = FloorMid - bed.Height;
            AddObject(bed);
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            //if the music is off and the player walks around without slippers, mom hears her
            if (InGame.Instance.Player.Room == this)
            {
                // Mom's Speaking flag is part of the guard, so this reaction cannot start while
                // she is speaking. Standing within 20 scaled pixels of the dock also prevents it.
                if (PhoneDock.Instance.Docked &&
                    !PhoneDock.Instance.MusicOn &&
                    !MomMeditating.Instance.Speaking &&
                    !InGame.Instance.Player.WearingSlippers &&
                    InGame.Instance.Player.GetDistance(PhoneDock.Instance) > PixGame.PixelScale * 20)
                {
                    InGame.Instance.Player.Freeze();
                    MomMeditating.Instance.Animation.PlaySequence("Awake", 0, true);
                    // The callback undoes the Freeze above and has the player respond. Until it
                    // runs, the player stays frozen.
                    MomMeditating.Instance.SayText("Uhnm? Huh?\nMy music!", 3, delegate ()
                    {
                        InGame.Instance.Player.Unfreeze();
                        InGame.Instance.Player.SayText("Darn, she heard me!");
                    });
                }
            }
        }
    }
}
