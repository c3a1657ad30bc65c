/*
 * Defines the kitchen and laundry appliances as room objects. There is a fridge container, a
 * washer and a dryer that form a two-step pyjama chain, a furnace the player cannot walk left
 * past, and a sink whose running faucet can fill a vase. The washer needs detergent before it
 * takes dirty pyjamas. Interacting with it while open, loaded and supplied closes it and starts a
 * ten-second countdown in Update, after which the pyjamas are renamed and marked Wet. The dryer
 * then takes only pyjamas that are both Clean and Wet, and its own ten-second countdown clears
 * Wet. Each looping sound sits in a field that AddedToGame restarts if a cycle or the faucet is
 * still running and RemovedFromGame stops, so sound follows state across room changes.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    /// <summary>
    /// A plain openable container with a closed frame and an open frame.
    /// </summary>
    public class Fridge : OpenableContainer
    {
        public Fridge()
        {
            // Frames are 15 by 18 source pixels, multiplied by PixelScale so the sheet is cut at
            // its drawn size.
            Animation = new PixAnimation(PixGame.Instance.GetImage("Fridge"), 15 * PixGame.PixelScale, 18 * PixGame.PixelScale);
            Animation.AddSequence("Closed", new int[]{0}, 0, false);
            Animation.AddSequence("Open", new int[]{1}, 0, false);
            // A stored item is drawn 2 source pixels across and 10 down from the fridge, scaled
            // the same way.
            ItemXOffset = PixGame.PixelScale * 2;
            ItemYOffset = PixGame.PixelScale * 10;
            Name = "Fridge";
        }
    }

    public class WashingMachine : OpenableContainer
    {
        /// <summary>
        /// Set when detergent is used on the machine and cleared when a wash finishes. It is needed
        /// both to accept pyjamas and to start a wash.
        /// </summary>
        private bool haveDetergent;
        /// <summary>
        /// Remaining wash time in seconds. Any value above zero means the machine is running, which
        /// blocks Interact and drives the countdown in Update.
        /// </summary>
        private float operateSeconds;
        /// <summary>
        /// The looping wash sound. It is only non-null while a cycle is running and the machine is
        /// in the game.
        /// </summary>
        private PixSoundInstance operateSound;

        public override string ActionString
        {
            get
            {
                // The label changes only when a wash could really start: door open, detergent in
                // and pyjamas inside. In every other case the container's own text is used.
                if (Open && haveDetergent && Item is Pyjamas)
                {
                    return "Wash Pyjamas";
                }
                else
                {
                    return base.ActionString;
                }
            }
        }

        public WashingMachine()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("WashingMachine"), 15 * PixGame.PixelScale, 15 * PixGame.PixelScale);
            Animation.AddSequence("Closed", new int[]{0}, 0, false);
            // Only the washing sequence animates and loops, alternating frames 0 and 1. Frame 3 is
            // the open door with detergent showing.
            Animation.AddSequence("Washing", new int[] { 0, 1 }, 1.2f, true);
            Animation.AddSequence("Open", new int[]{2}, 0, false);
            Animation.AddSequence("OpenWithDetergent", new int[]{3}, 0, false);
            ItemXOffset = PixGame.PixelScale * 4;
            ItemYOffset = PixGame.PixelScale * 11;
            Name = "Washing Machine";
            ShortName = "Washer";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            // RemovedFromGame stops the loop, so a machine re-added mid-cycle restarts it here.
            // The null check keeps a second loop from starting.
            if (operateSeconds > 0 && operateSound == null)
            {
                operateSound = PixGame.Instance.StartSound("WashingMachine", true);
            }
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            if (operateSound != null)
            {
                operateSound.Stop();
                operateSound = null;
            }
        }

        public override bool Interact(RoomObject entity)
        {
            // While running, every interaction is refused. Only the player gets a spoken reply.
            if (operateSeconds > 0)
            {
                if (entity is AlonePlayer)
                {
                    InGame.Instance.Player.SayText("Not while it is running!", 2f);
                }
                return false;
            }
            else if (Open && entity is AlonePlayer && haveDetergent && Item is Pyjamas)
            {
                // Starting a wash closes the door, shows the washing loop, starts the sound and
                // sets a ten-second timer for Update to count down.
                CloseContainer(entity);
                Animation.PlaySequence("Washing");
                operateSound = PixGame.Instance.StartSound("WashingMachine", true);
                operateSeconds = 10;
                return true;
            }
            else
            {
                return base.Interact(entity);
            }
        }

        public override bool ItemInteract(InventoryItem item)
        {
            // Detergent is taken from the player's hand without checking whether the door is open.
            // The later branches then let only dirty pyjamas, with detergent already in, reach the
            // base container.
            if (item is Detergent)
            {
                InGame.Instance.Player.Item = null;
                PlaySound(item.Sound);
                InGame.Instance.Player.SayText("Good! Ready to wash!", 2f);
                haveDetergent = true;
                // Later openings use the detergent frame. Update puts this back to "Open" when the
                // detergent is used up.
                OpenAnimationSequence = "OpenWithDetergent";
                Animation.PlaySequence(OpenAnimationSequence);
                return true;
            }
            else if (!(item is Pyjamas))
            {
                InGame.Instance.Player.SayText("Why would I want to\nwash that?", 2f);
                return false;
            }
            else if (((Pyjamas)item).Clean)
            {
                InGame.Instance.Player.SayText("They are already clean!", 2f);
                return false;
            }
            else if (!haveDetergent)
            {
                InGame.Instance.Player.SayText("Nope. Not without some\ndetergent in there.", 2f);
                return false;
            }
            else
            {
                return base.ItemInteract(item);
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (operateSeconds > 0)
            {
                // The loop's volume is updated every frame to match the object's current Volume.
                operateSound.SetVolume(Volume);
                // At 0.016 seconds per update, a ten-second cycle takes 625 updates before the
                // branch below runs.
                operateSeconds -= secondsElapsed;
                if (operateSeconds <= 0)
                {
                    // The casts rely on Item still being the pyjamas that started the cycle. The
                    // running check in Interact refuses everything until now.
                    haveDetergent = false;
                    ((Pyjamas)Item).Name = "Clean, Wet Pyjamas";
                    ((Pyjamas)Item).Wet = true;
                    Item.Animation.PlaySequence("Clean");
                    Animation.PlaySequence("Closed");
                    operateSound.Stop();
                    operateSound = null;
                    PlaySound("TimerRing");
                    haveDetergent = false;
                    // With the detergent gone, the plain open frame is shown again on the next
                    // opening.
                    OpenAnimationSequence = "Open";
                }
            }
        }
    }

    public class ClothesDryer : OpenableContainer
    {
        /// <summary>
        /// Works like the washer's fields: remaining seconds above zero mean running, and the sound
        /// exists only during a cycle.
        /// </summary>
        private float operateSeconds;
        private PixSoundInstance operateSound;

        public override string ActionString
        {
            get
            {
                // The drying action is offered only for wet pyjamas in an open dryer.
                if (Open && Item is Pyjamas && ((Pyjamas)Item).Wet)
                {
                    return "Dry Pyjamas";
                }
                else
                {
                    return base.ActionString;
                }
            }
        }

        public ClothesDryer()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("ClothesDryer"), 13 * PixGame.PixelScale, 15 * PixGame.PixelScale);
            Animation.AddSequence("Closed", new int[]{0}, 0, false);
            Animation.AddSequence("Open", new int[]{1}, 0, false);
            ItemXOffset = PixGame.PixelScale * 4;
            ItemYOffset = PixGame.PixelScale * 12;
            Name = "Clothes Dryer";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            if (operateSeconds > 0 && operateSound == null)
            {
                operateSound = PixGame.Instance.StartSound("ClothesDryer", true);
            }
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            if (operateSound != null)
            {
                operateSound.Stop();
                operateSound = null;
            }
        }

        public override bool ItemInteract(InventoryItem item)
        {
            // Three filters run in order: the item must be pyjamas, be Clean, and be Wet. Only
            // washed, still-wet pyjamas are passed to the base container.
            if (!(item is Pyjamas))
            {
                InGame.Instance.Player.SayText("That would be silly.", 2f);
                return false;
            }
            else if (!((Pyjamas)item).Clean)
            {
                InGame.Instance.Player.SayText("Contrary to popular belief,\ndryers do not clean clothes.", 2f);
                return false;
            }
            else if (!((Pyjamas)item).Wet)
            {
                InGame.Instance.Player.SayText("The pyjamas are already dry!", 2f);
                return false;
            }
            else
            {
                return base.ItemInteract(item);
            }
        }

        public override bool Interact(RoomObject entity)
        {
            if (operateSeconds > 0)
            {
                if (entity is AlonePlayer)
                {
                    InGame.Instance.Player.SayText("Not while it is running!", 2f);
                }
                return false;
            }
            else if (Open && entity is AlonePlayer && Item is Pyjamas && ((Pyjamas)Item).Wet)
            {
                // Unlike the washer there is no running animation, so the dryer stays on its
                // closed frame while it works.
                CloseContainer(entity);
                operateSound = PixGame.Instance.StartSound("ClothesDryer", true);
                operateSeconds = 10;
                return true;
            }
            else
            {
                return base.Interact(entity);
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (operateSeconds > 0)
            {
                operateSound.SetVolume(Volume);
                operateSeconds -= secondsElapsed;
                // Clearing Wet finishes the chain. The higher-pitched ring tells this timer apart
                // from the washer's.
                if (operateSeconds <= 0)
                {
                    ((Pyjamas)Item).Name = "Clean Pyjamas";
                    ((Pyjamas)Item).Wet = false;
                    Item.Animation.PlaySequence("Clean");
                    Animation.PlaySequence("Closed");
                    operateSound.Stop();
                    operateSound = null;
                    PlaySound("TimerRingHigh");
                }
            }
        }
    }

    public class Furnace : InteractableEntity
    {
        public Furnace()
        {
            InitializeFromSimpleImage("Furnace");
            Depth = 0.15f;
            CollisionPriority = 0.75f;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            // Every frame the player overlaps the furnace, they comment on it unless driving the
            // car. Movement is cut only when heading left (DX below zero), so the player can still
            // walk away to the right.
            if (PixelCollision.CheckCollision(this, InGame.Instance.Player))
            {
                if (!InGame.Instance.Player.ControllingCar)
                {
                    InGame.Instance.Player.SayText("I could squeeze back there,\nbut Ick! Too dirty for me!", 1f);
                }
                if (InGame.Instance.Player.DX < 0)
                {
                    InGame.Instance.Player.Stop();
                }
            }
        }
    }

    public class Sink : InteractableEntity
    {
        private PixSoundInstance faucetSound;

        /// <summary>
        /// Changed only by Interact. It gates vase filling, and Bed reads it too.
        /// </summary>
        public bool On { get; private set; }

        public override string ActionString
        {
            get { return On ? "Turn Water off" : "Turn Water on"; }
        }

        public Sink()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Sink"), 13 * PixGame.PixelScale, 11 * PixGame.PixelScale);
            Animation.AddSequence("Off", new int[]{0}, 0, false);
            Animation.AddSequence("On", new int[]{1}, 0, false);
            Animation.PlaySequence("Off");
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            if (On && faucetSound == null)
            {
                faucetSound = PixGame.Instance.StartSound("Faucet", true);
            }
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            if (faucetSound != null)
            {
                faucetSound.Stop();
                faucetSound = null;
            }
        }

        public override bool CanItemInteract(InventoryItem item)
        {
            // An item interaction is offered only while water runs, and only for a vase.
            return On && item is Vase;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            if (On && item is Vase)
            {
                return "Fill Vase with water";
            }
            else
            {
                return null;
            }
        }

        public override bool ItemInteract(InventoryItem item)
        {
            if (On && item is Vase)
            {
                // A vase that is already full is refused. Otherwise its animation and name change
                // to the filled state.
                if (((Vase)item).Full)
                {
                    InGame.Instance.Player.SayText("It is already full.", 2f);
                    return false;
                }
                item.Animation.PlaySequence("Full");
                item.Name = "Vase of Water";
                PlaySound("WaterPour");
                InGame.Instance.Player.SayText("I'll just fill this up.", 1.5f, true, null);
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool Interact(RoomObject entity)
        {
            // The base result is ignored. The tap always toggles and the method always reports
            // success.
            base.Interact(entity);
            if (On)
            {
                Animation.PlaySequence("Off");
                if (faucetSound != null)
                {
                    faucetSound.Stop();
                    faucetSound = null;
                }
            }
            else
            {
                Animation.PlaySequence("On");
                faucetSound = PixGame.Instance.StartSound("Faucet", true);
                // The volume is set as soon as the sound starts, before the next Update applies it
                // again.
                faucetSound.SetVolume(Volume);
            }
            PlaySound("Click");
            // The flip comes after the branch, so the branch above acts on the old state.
            On = !On;
            return true;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            // The check is needed because the sound exists only while the tap is on and the sink
            // is in the game.
            if (faucetSound != null)
            {
                faucetSound.SetVolume(Volume);
            }
        }
    }
}
