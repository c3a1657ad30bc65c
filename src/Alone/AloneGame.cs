/*
 * Game setup. The constructor picks the pixel scale from the store type. LoadContent loads the
 * save state, sets asset folders, loads the image manifest, default font and named sounds,
 * configures input, registers the game states and starts at either the logo or the intro.
 */
using PixelEngine;
using AdventureLib;
using System.IO;
using System.Xml.Serialization;

namespace Alone
{
	public partial class AloneGame : AdventureGame
	{
        public static bool IsKidsOnly { get; set; }

        static AloneGame()
        {
            // Copied once, at type initialization.
            IsKidsOnly = AppStore.IsKidsOnly;
        }

        public AloneGame (int screenWidth, int screenHeight) : base (screenWidth, screenHeight)
		{
            // Objects that read PixelScale when constructed, such as rooms' floor offsets, take
            // this value, so it has to be set before they are created.
            PixGame.PixelScale = AppStore.StoreType == EAppStore.N3DS ? 3 : 8;

            AboutDialog.GameNameAndVersion = "Quiet, Please! v3.1\nCopyright 2012-2022 Sam Example";
		}

		public override void Initialize ()
		{
			base.Initialize();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The saved state is loaded before any game state is registered.
            PixSaveState.Load();

            DefaultImagePath = "Textures";
            DefaultSoundPath = "Audio";
            DefaultFontPath = "Fonts";

            RequireReadableImages = false;

            // The manifest path is built with the platform separator. It must be loaded before the
            // GetImage calls below.
            ImageManifest manifest = DeserializeXml(Path.Combine(DefaultImagePath, "ImageManifest.xml"), typeof(ImageManifest)) as ImageManifest;

            LoadImageManifest(manifest);

            PixGame.Instance.SingleWhitePixelImage = GetImage("SingleWhitePixel");
            DefaultFont = GetFont("04b25-3");

            // These names are what StartSound uses later, for example Dad's "Snoring".
            AddSound("Step");
            AddSound("OpenDoor");
            AddSound("Click");
            AddSound("Ladder");
            AddSound("DefaultItem");
            AddSound("WineBottle");
            AddSound("SatteliteBreak");
            AddSound("Static");

            AddSound("Snoring");
            AddSound("Meow1");
            AddSound("Meow2");
            AddSound("MomPhone");
            AddSound("MenuSelect");
            AddSound("MenuMove");
            AddSound("MenuBack");
            AddSound("Lawnmower");
            AddSound("LawnmowerSputter");
            AddSound("Sprinkler");
            AddSound("DogBark");
            AddSound("Bus");
            AddSound("BusStop");
            AddSound("OpenWindow");
            AddSound("LadderExtend");
            AddSound("Faucet");
            AddSound("GarageDoor");
            AddSound("WaterPour");
            AddSound("Spark");
            AddSound("Tick");
            AddSound("Tock");
            AddSound("RemoteCar");
            AddSound("WashingMachine");
            AddSound("ClothesDryer");
            AddSound("TimerRing");
            AddSound("TimerRingHigh");
            AddSound("Zipper");
            AddSound("TVNews");
            AddSound("TVSitcom");
            AddSound("TVAd");
            AddSound("GlassBreak");
            AddSound("DogHowl");
            AddSound("Rhodes");
            AddSound("LockedDoor");
            AddSound("Bounce");

            ConfigureInput();

            AddGameState("BrarafenLogo", new BrarafenLogoState("InGame", PixGame.PixelScale));
            AddGameState("InGame", new InGame());

            PauseMenuState pausemenu = new PauseMenuState(null, false, true);
            pausemenu.HowToPlayIntroText = "It is so noisy! You need to quiet things down.";
            AddGameState("PauseMenu", pausemenu);

            AddGameState("BrarafenLogo", new BrarafenLogoState("Intro", PixGame.PixelScale));
            AddGameState("Intro", new IntroGameState());
            AddGameState("InGame", new InGame());

            // ShowLogo decides whether play begins at the logo state or goes straight to Intro.
            if (ShowLogo)
                SetGameState("BrarafenLogo");
            else
                SetGameState("Intro");
        }

		public override void Draw ()
		{
			base.Draw();
		}
	}
}
