using System.Collections.Generic;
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
        private HorizontalStack upDownArrows;

        public CabinetMeteors Cabinet { get; private set; }

        public ExampleRoom()
        {
            SaveableRoom.RoomSaveState = PixSaveState.CurrentSaveState;
            SaveableRoom.SaveContents = true;

            // The decorating mode's way to storage on the touch screen.
            upperRightStack.Children.Add(itemsButton = new TextTouchButton("ShowItemBrowser", "Items") { HorizontalAlignment = EHorizontalAlignment.Right });
            // A tap opens the decorating mode from the room, and another leaves it.
            upperRightStack.Children.Add(new TextTouchButton("Decorate") { HorizontalAlignment = EHorizontalAlignment.Right });

            // The cursor and the placer also move up and down, on arrows in the bar with Left and
            // Right.
            inputButtonDock.Children.Add(upDownArrows = new HorizontalStack()
            {
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalAlignment = EVerticalAlignment.Stretch,
                Visible = false,
                Children = new List<UIElement>() { Arrow("Up"), Arrow("Down") }
            });
        }

        /// <summary>
        /// An arrow as the room's Left and Right are, named for its direction.
        /// </summary>
        private static ArrowTouchButton Arrow(string direction)
        {
            return new ArrowTouchButton(direction)
            {
                Child = new ImageElement()
                {
                    Image = PixGame.Instance.GetImage("Arrow" + direction),
                    Scale = ScalableUI.Scale,
                    HorizontalAlignment = EHorizontalAlignment.Center,
                    VerticalAlignment = EVerticalAlignment.Center,
                    HorizontalPadding = ScalableUI.Scale * 5f,
                },
                VerticalAlignment = EVerticalAlignment.Stretch,
            };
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
            if (PixGame.InputManager.WasClicked("Decorate"))
            {
                ToggleEditMode();
            }

            bool editing = ItemCursorIsVisible || ItemPlacer.ActivePlacer != null;
            if (itemsButton.Visible != ItemCursorIsVisible || upDownArrows.Visible != editing)
            {
                itemsButton.Visible = ItemCursorIsVisible;
                upDownArrows.Visible = editing;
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
