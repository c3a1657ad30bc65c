using System.Collections.Generic;
using System.IO;
using AdventureLib;
using PixelEngine;

namespace LibraryExample
{
    /// <summary>
    /// A one-room adventure game that opens the library screen named by the word it was started
    /// with: "arcade", "editor", "other-games" or "decorate"; with no word it stays in the room.
    /// </summary>
    public class ExampleGame : AdventureGame
    {
        public static string Screen { get; set; }

        public ExampleGame(int screenWidth, int screenHeight) : base(screenWidth, screenHeight)
        {
            // The game's placeholders, at the game's scale.
            PixGame.PixelScale = 8;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            PixSaveState.Load();

            DefaultImagePath = "Textures";
            DefaultSoundPath = "Audio";
            DefaultFontPath = "Fonts";

            RequireReadableImages = false;

            // The game's manifest, then the images that only the example asks for.
            LoadImageManifest(DeserializeXml(Path.Combine(DefaultImagePath, "ImageManifest.xml"), typeof(ImageManifest)) as ImageManifest);
            LoadImageManifest(DeserializeXml(Path.Combine(DefaultImagePath, "ExampleManifest.xml"), typeof(ImageManifest)) as ImageManifest);

            SingleWhitePixelImage = GetImage("SingleWhitePixel");
            DefaultFont = GetFont("04b25-3");
            AddFont("Bitfont");

            AddSound("MenuSelect");
            AddSound("MenuMove");
            AddSound("MenuBack");
            AddSound("DefaultItem");
            AddSound("CoinInsert");

            ConfigureInput();

            // The arcade states read these when they are built.
            ArcadeGameState.ArcadePixelScale = PixGame.PixelScale / 2;
            ArcadeGameState.ArcadeParticleSystem = new PixelParticleSystem(ArcadeGameState.ArcadePixelScale, 256);
            ArcadeGameState.ShowTouchControls = UseTouchControls;

            AddGameState("InGame", new ExampleRoom());
            AddGameState("PauseMenu", new PauseMenuState());
            AddGameState("ArcadeMeteors", new MeteorsGame());
            AddGameState("Editor", new ExampleLevelEditor());
            AddGameState("OtherGames", new OtherGames(new List<GameDisplay>
            {
                new GameDisplay("OtherGame", "An adventure in a noisy house"),
                new GameDisplay("OtherGame", "Meteors, on a cabinet of its own")
            }));

            SetGameState("InGame");
            Open(Screen);
        }

        /// <summary>
        /// Opens the screen that the word names: the arcade through the room's cabinet, the other
        /// games over the room, the decorating mode in it, or the editor in its place.
        /// </summary>
        public void Open(string screen)
        {
            switch (screen)
            {
                case "arcade":
                    (GetGameState("InGame") as ExampleRoom).Cabinet.StartGame();
                    break;
                case "editor":
                    SetGameState("Editor");
                    break;
                case "other-games":
                    PushGameState("OtherGames", false);
                    break;
                case "decorate":
                    AdventureGameState.Instance.DoEditMode();
                    break;
            }
        }

        /// <summary>
        /// What was placed in the room is kept when the example ends.
        /// </summary>
        public override void Exiting()
        {
            base.Exiting();
            SaveableRoom.SaveRooms();
        }
    }
}
