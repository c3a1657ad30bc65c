/*
 * Defines the items that can be picked up. Most only set a name, a sound and look-at text; the
 * rest hold state and tie into other parts of the game. Pyjamas and Vase report their state
 * through the animation frame being shown, Lamp and Ladder change room behaviour when used, and
 * Yarn sits in Kitten.Targets while in the game. RCCarAsItem swaps itself for a drivable RCCar,
 * PhoneDock plays looping music with note particles, and Slippers change the player's sprite. Many
 * of them reach the player through InGame.Instance, so they rely on that state being the running
 * one.
 */
using AdventureLib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PixelEngine;

namespace Alone
{
    // Inventory items
    //----------------

    public class WineBottle : InventoryItem
    {
        public WineBottle() : base("WineBottle")
        {
            Sound = "WineBottle";
            Name = "Wine Bottle";
            LookAtString = "Don't worry,\nit's not for me!";
        }
    }
    public class IceCream : InventoryItem
    {
        public IceCream() : base("IceCream")
        {
            Name = "Ice Cream";
            IsNamePlural = true;
            IsDivisible = false;
            LookAtString = "It's Mom's favorite flavor.";
        }
    }
    public class ClockKey : InventoryItem
    {
        /// <summary>
        /// Built from the "Key" resource name but shown to the player as Clock Key.
        /// </summary>
        public ClockKey() : base("Key")
        {
            Name = "Clock Key";
        }
    }
    public class Steak : InventoryItem
    {
        public Steak() : base("Steak")
        {
            Name = "Steak";
            LookAtString = "It's a meaty, bone-in steak.";
        }
    }
    public class Screwdriver : InventoryItem
    {
        public Screwdriver() : base("Screwdriver") {
            Name = "Screwdriver";
            LookAtString = "It's got an insulated,\nrubberized handle.";
        }
    }

    public class ComicBook : InventoryItem
    {
        public ComicBook() : base("ComicBook")
        {
            Name = "Comic Book";
            LookAtString = "My brother is obsessed\nwith those comics.";
        }
    }

    public class Detergent : InventoryItem
    {
        public Detergent() : base("Detergent") {
            Name = "Box of Detergent";
        }
    }

    public class Pyjamas : InventoryItem
    {
        /// <summary>
        /// Whether these pyjamas are wet or not.
        /// </summary>
        public bool Wet { get; set; }
        /// <summary>
        /// Whether these pyjamas are clean or not.
        /// </summary>
        public bool Clean { get { return Animation.CurrentSequence.Frames[Animation.CurrentFrame] == 1; } }

        public Pyjamas()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Pyjamas"));
            Animation.AddSequence("Dirty", new int[1] { 0 }, 0f, false);
            Animation.AddSequence("Clean", new int[1] { 1 }, 0f, false);
            // Starts on the Dirty sequence, so Clean (which tests for frame 1) is false until
            // something plays the Clean sequence.
            Animation.PlaySequence("Dirty");
            // The full name describes the dirty state, while ShortName stays Pyjamas.
            Name = "Dirty Pyjamas";
            ShortName = "Pyjamas";
            IsNamePlural = true;
            Wet = false;
        }
    }

    public class Vase : InventoryItem
    {
        /// <summary>
        /// Whether this vase is full or not.
        /// </summary>
        public bool Full { get { return Animation.CurrentSequence.Frames[Animation.CurrentFrame] == 1; } }

        public Vase()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Vase"));
            Animation.AddSequence("Empty", new int[1] { 0 }, 0f, false);
            Animation.AddSequence("Full", new int[1] { 1 }, 0f, false);
            Name = "Vase";
            ShortName = "Vase";
            // Starts Empty, so Full (which tests for frame 1) is false until the Full sequence is
            // played.
            Animation.PlaySequence("Empty");
        }
    }

    public class Lamp : InventoryItem
    {
        private bool on;
        /// <summary>
        /// Whether the light is on or not.
        /// </summary>
        public bool On
        {
            get { return on; }
            set
            {
                // Stores the value, shows the matching frame, switches the attic light only when
                // the lamp sits in AtticRight, and sets IsLit to the opposite of on.
                on = value;
                Animation.PlaySequence(on ? "On" : "Off");
                if (Room is AtticRight)
                    //Hackery!
                    (Room as AtticRight).SwitchLight(on);
                IsLit = !on;
            }
        }
        public override string ActionString
        {
            get
            {
                if (!On)
                    return "Turn Lamp on";
                else
                    return "Turn Lamp off";
            }
        }

        public Lamp()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Lamp"));
            Animation.AddSequence("Off", new int[1] { 0 }, 0f, false);
            Animation.AddSequence("On", new int[1] { 1 }, 0f, false);
            Name = "Lamp";
            // Going through the setter makes the constructor show the Off frame as well.
            On = false;
        }

        public override InventoryItem Pickup(PixEntity entity, bool playSound)
        {
            // Switching off before base.Pickup means the setter's AtticRight check still sees the
            // room the lamp was lying in.
            On = false;
            return base.Pickup(entity, playSound);
        }

        public override bool Drop(float x, float y, Room room)
        {
            // Dropping also switches the lamp off, so it never lands in a room already lit.
            On = false;
            return base.Drop(x, y, room);
        }

        public override bool Interact(RoomObject entity)
        {
            // Plays the item's Sound, then flips the light through the On setter.
            PlaySound(Sound);
            On = !On;
            return true;
        }
    }


    public class Yarn : InventoryItem
    {
        public Yarn() : base("Yarn")
        {
            Name = "Ball of Yarn";
            LookAtString = "It's pink and fuzzy.\nThe kittens love yarn.";
            Depth = 0.31f;
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            // Inserting at index 0 puts the yarn ahead of every target already in the shared list.
            // RemovedFromGame takes it out again, so a removed yarn is not left in the list.
            Kitten.Targets.Insert(0, this);
        }
        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            Kitten.Targets.Remove(this);
        }
    }

    /// <summary>
    /// Ladder that can go up to the roof.
    /// </summary>
    public class Ladder : InventoryItem
    {
        /// <summary>
        /// How much to move the player down if they climb the top of the open ladder.
        /// </summary>
        float bottomOffset;
        /// <summary>
        /// How much to move the player down if they climb the bottom of the open ladder.
        /// </summary>
        float topOffset;
        bool extended;

        public override string ActionString
        {
            get
            {
                if (!extended)
                {
                    if (CanExtend)
                        return "Extend Ladder";
                    else
                        return null;
                }
                else
                    return "Climb Ladder";
            }
        }

        /// <summary>
        /// Extending needs the ladder to be collapsed and lying in a Porch, Backyard or Hallway;
        /// anywhere else ActionString returns null while collapsed.
        /// </summary>
        private bool CanExtend { get { return !extended && (Room is Porch || Room is Backyard || Room is Hallway); } }

        public Ladder() : base()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Ladder"));
            Animation.AddSequence("Collapsed", new int[1] { 0 }, 0f, false);
            Animation.AddSequence("Extended", new int[1] { 1 }, 0f, false);
            Name = "Ladder";
            // bottomOffset is the ladder's own Height; topOffset is a fixed 8 scaled pixels.
            bottomOffset = this.Height;
            topOffset = PixGame.PixelScale * 8;
            NPCCanPickup = false;
            CollisionPriority -= 0.01f;
            CollidesWithCeiling = false;
            Animation.PlaySequence("Collapsed");
            extended = false;
        }

        public override bool Drop(float x, float y, Room room)
        {
            // Dropping always collapses the ladder, so it must be extended again wherever it
            // lands.
            Animation.PlaySequence("Collapsed");
            extended = false;
            return base.Drop(x, y, room);
        }

        public override bool CanPickup()
        {
            // Pick-up is allowed only while the player's Y is greater than the ladder's Y.
            // Interact uses the same comparison to tell which end the player is at.
            return InGame.Instance.Player.Y > Y;
        }

        public override bool Interact(RoomObject entity)
        {
            if (extended)
            {
                // A player with smaller Y than the ladder is moved to Y - height + bottomOffset,
                // and the ladder is drawn at depth 0.4. Otherwise the player goes to Y - height +
                // topOffset with depth 0.1. Example: ladder Y 200, player height 60, PixelScale 4
                // gives topOffset 32, so the player's Y becomes 200 - 60 + 32 = 172.
                if (InGame.Instance.Player.Y < Y)
                {
                    InGame.Instance.Player.Y = Y - InGame.Instance.Player.Height + bottomOffset;
                    Depth = 0.4f;
                }
                else
                {
                    InGame.Instance.Player.Y = Y - InGame.Instance.Player.Height + topOffset;
                    Depth = 0.1f;
                }
                PlaySound("Ladder");
            }
            else if (CanExtend)
            {
                // In the Hallway the ladder must also pass the room's CanExtendLadder check. When
                // it passes, the trapdoor opens in the room registered as AtticRight.
                if (Room is Hallway)
                {
                    if (!(Room as Hallway).CanExtendLadder(this))
                    {
                        InGame.Instance.Player.SayText("I don't want to hit the roof\nwith it!");
                        // A refusal returns false and leaves the ladder collapsed.
                        return false;
                    }
                    else
                        (InGame.Instance.GetRoom("AtticRight") as AtticRight).OpenTrapdoor();
                }
                PlaySound("LadderExtend");
                Animation.PlaySequence("Extended");
                extended = true;
            }
            // Returns true after climbing, after extending, and also when neither branch applied.
            return true;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
        }
    }

    public class RCCarAsItem : InventoryItem
    {
        RCCar car;
        public override string ActionString
        {
            get
            {
                // No action is offered while the item is inside a Container.
                if (Container != null)
                    return null;
                return "Control Car";
            }
        }

        public RCCarAsItem()
        {
            Name = "Remote Controlled Car";
            ShortName = "Car";
            Image = PixGame.Instance.GetImage("RCCar");
            car = new RCCar();
            // The car keeps a back reference to this item.
            car.CarAsItem = this;
        }

        public override bool Interact(RoomObject entity)
        {
            // Interact does nothing while the item is contained.
            if (Container != null)
                return false;
            // The player first drops what they hold. The car then takes the item's X, rests on the
            // floor line, starts at rest in the same room, and the item leaves the room, so only
            // the car remains there.
            AdventureGameState.Instance.Player.DropItem();
            car.X = X;
            car.Y = FloorLevel - car.Height;
            car.DX = 0;
            car.DY = 0;
            car.Room = Room;
            Scene.AddObject(car);
            Room.RemoveObject(this);
            // Pending presses are cleared after the swap.
            PixGame.InputManager.ClearPressed();
            return true;
        }
    }

    public class RainCoat : InventoryItem
    {
        public RainCoat() : base("RainCoatHanging")
        {
            Name = "Raincoat";
            LookAtString = "It's Mom's new Raincoat.\nIt's way too big for her.";
        }

        public override InventoryItem Pickup(PixEntity entity, bool playSound)
        {
            // The swap from the hanging image to the flat one happens before base.Pickup runs.
            Image = PixGame.Instance.GetImage("RainCoatFlat");
            return base.Pickup(entity, playSound);
        }
    }

    public class PhoneDock : InventoryItem
    {
        bool musicOn;
        PixParticleSystem noteParticleSystem;
        float nextNoteSeconds;
        PixSoundInstance music;

        /// <summary>
        /// Set by the constructor, so it refers to the most recently built dock.
        /// </summary>
        public static PhoneDock Instance { get; private set; }

        public bool Docked { get; private set; }
        public bool MusicOn
        {
            get { return musicOn; }
            // Every assignment calls UpdateMusic, which starts or stops the loop to match the new
            // value.
            set { musicOn = value; UpdateMusic(); }
        }

        public override string LookAtString
        {
            get { return "It's Mom's phone dock."; }
        }
        public override string ActionString
        {
            get
            {
                // While undocked, the base action is offered; once docked, the prompt follows
                // MusicOn.
                if (!Docked)
                    return base.ActionString;
                else if (!MusicOn)
                    return "Turn Music On";
                else
                    return "Turn Music Off";
            }
        }

        public PhoneDock()
        {
            Instance = this;
            Animation = new PixAnimation("PhoneDock");
            Animation.AddSequence("Undocked", new int[] { 0 }, 0f, false);
            Animation.AddSequence("Docked", new int[] { 0 }, 0f, false);
            HorizontalVolumeDecayFactor = 40f;
            VerticalVolumeDecayFactor = 40f;

            PixImage musicNoteImage = PixGame.Instance.GetImage("MusicNote");
            noteParticleSystem = new PixParticleSystem(musicNoteImage, musicNoteImage.Width, musicNoteImage.Height, 10);

            noteParticleSystem.AddParticleType("MusicNote", new SimplePhysicsParticle()
            {
                Frames = new int[1] { 0 },
                Duration = 2f,
                DurationRand = 0.5f,
                DX = PixGame.PixelScale * 2f,
                DY = PixGame.PixelScale * -5f,
                VelocityRand = PixGame.PixelScale * 5f,
                Gravity = 0,
                Fade = true,
            });
            Name = "Phone Dock";
        }

        public void Dock()
        {
            Docked = true;
            Animation.PlaySequence("Docked");
            // Docking turns the music on through the setter, which starts the Rhodes loop.
            MusicOn = true;
        }

        public override bool CanPickup()
        {
            // The dock can never be picked up.
            return false;
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            //Restart music
            UpdateMusic();
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            //Let me restart the music later if I want to
            if (music != null)
            {
                music.Stop();
                music = null;
            }
        }

        public override bool Interact(RoomObject entity)
        {
            // For a player at a docked dock: with the music already off it refuses, and while
            // MomMeditating's sequence is Awake it refuses. Otherwise it plays a sound and turns
            // the music off. Any other case falls through to base.Interact.
            if (Docked && entity is AdventurePlayer)
            {
                if (!MusicOn)
                {
                    InGame.Instance.Player.SayText("I don't want that back on!");
                    return false;
                }
                else if (MomMeditating.Instance.Animation.CurrentSequence.Name == "Awake")
                {
                    InGame.Instance.Player.SayText("She'll see me!");
                    return false;
                }
                else
                {
                    PlaySound("DefaultItem");
                    MusicOn = false;
                    return true;
                }
            }
            return base.Interact(entity);
        }

        /// <summary>
        /// Starts/stops the music and fades it in/out accordingly.
        /// </summary>
        private void UpdateMusic()
        {
            if (MusicOn)
            {
                // A loop is started only when none is held, so repeated calls never stack a second
                // copy. Its volume starts at the current Volume, and the first note is scheduled.
                if (music == null)
                {
                    music = PixGame.Instance.StartSound("Rhodes", true);
                    music.SetVolume(Volume);
                    ScheduleNextNote();
                }
            }
            else if (music != null)
            {
                music.Stop();
                music = null;
            }
        }

        private void ScheduleNextNote()
        {
            // Adds 60/83 ≈ 0.72 seconds, giving 83 notes a minute. Adding rather than assigning
            // carries any overshoot into the next wait.
            nextNoteSeconds += 60f / 83;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            // Particles keep updating even with the music off, so notes already emitted can
            // finish.
            noteParticleSystem.Update(secondsElapsed);
            if (music != null)
            {
                music.SetVolume(Volume);
                // Example: with nextNoteSeconds at 0.02 and a 0.05 s frame, it drops to -0.03, a
                // note is emitted, and the wait becomes about 0.69 s.
                nextNoteSeconds -= secondsElapsed;
                if (nextNoteSeconds < 0)
                {
                    //Emit a particle
                    if (music != null && Volume > 0)
                        noteParticleSystem.Emit("MusicNote", MidX, Y, -PixGame.PixelScale * 5, 0f, Depth - 0.01f, PixColor.White);
                    ScheduleNextNote();
                }
            }
        }

        public override void Draw()
        {
            base.Draw();
            // Notes are drawn after the dock itself.
            noteParticleSystem.Draw();
        }
    }

    public class Slippers : InventoryItem
    {
        public Slippers() : base("Slippers")
        {
            Name = "Slippers";
            ActionString = "Wear Slippers";
        }

        public override bool Interact(RoomObject entity)
        {
            // Only the player can wear them: the item leaves the room, the player's image switches
            // to the slippers sprite and WearingSlippers is set. Any other entity gets false.
            if (entity is AdventurePlayer)
            {
                Room.RemoveObject(this);
                InGame.Instance.Player.Image = PixGame.Instance.GetImage("GirlSlippers");
                InGame.Instance.Player.WearingSlippers = true;
                return true;
            }
            return false;
        }
    }
}
