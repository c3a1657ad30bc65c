using AdventureLib;
using PixelEngine;

namespace LibraryExample
{
    /// <summary>
    /// The example's one room, saved with what is placed in it: the player walks it, plays the
    /// arcade cabinet and decorates it.
    /// </summary>
    public class ExampleRoom : AdventureGameState
    {
        /// <summary>
        /// How many lamps storage holds at every start, less those placed in the room.
        /// </summary>
        public const int Lamps = 2;

        private TextTouchButton itemsButton;

        public CabinetMeteors Cabinet { get; private set; }

        public ExampleRoom()
        {
            SaveableRoom.RoomSaveState = PixSaveState.CurrentSaveState;
            SaveableRoom.SaveContents = true;

            // The decorating mode's way to storage on the touch screen.
            upperRightStack.Children.Add(itemsButton = new TextTouchButton("ShowItemBrowser", "Items") { HorizontalAlignment = EHorizontalAlignment.Right });
        }

        public override void Start()
        {
            base.Start();

            InitializeItemBrowser();
            for (int i = 0; i < Lamps; i++)
            {
                ItemInventory.Instance.IncrementAvailable("Lamp");
            }

            var room = new SaveableRoom("LivingRoom");
            AddInitialRoom("Example", "Room", room, 0, 0);
            Cabinet = new CabinetMeteors();
            room.AddObject(Cabinet, PixGame.PixelScale * 90, room.FloorMid);
            SaveableRoom.LoadRooms();

            Player = new ExamplePlayer();
            Scene.AddObject(Player);
            Player.Room = room;
            SetRoom(room);
            Player.X = room.StartX + PixGame.PixelScale * 20;
            Player.Y = room.FloorMid - Player.Height;

            CameraFocusEntity = Player;
            MoveCameraInstantly = true;
            UpdateCamera();
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (itemsButton.Visible != ItemCursorIsVisible)
            {
                itemsButton.Visible = ItemCursorIsVisible;
                UserInterface.NeedLayoutUpdate = true;
            }
        }
    }

    /// <summary>
    /// The one who walks the room.
    /// </summary>
    public class ExamplePlayer : AdventurePlayer
    {
        public ExamplePlayer()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Girl"));
            Animation.AddSequence("WalkLeft", new int[] { 0, 1 }, 4f, true);
            Animation.AddSequenceMirrorX("WalkRight", "WalkLeft");
            Animation.AddSequence("StandLeft", new int[] { 0 });
            Animation.AddSequenceMirrorX("StandRight", "StandLeft");
            Animation.AddSequence("Stand", new int[] { 0 });
            RunSpeed = 500 * PixGame.PixelScale;
            Depth = 0.2f;
        }
    }

    /// <summary>
    /// What the item browser offers to place.
    /// </summary>
    public class Lamp : SimpleObject
    {
        public Lamp() : base("Lamp")
        {
        }
    }
}
