/*
 * Runs the game on top of PixGame2D. The constructor sets the pixel scale and dialog art, and
 * ConfigureInput installs the default input mappings and button skins. ResizeScreen passes size
 * changes on to the running AdventureGameState so its layout and camera follow. Each Update runs
 * the base update first and then reads debug input: Pause toggles pausing, AdvanceFrame runs a
 * single frame and pauses again, and ToggleUI cycles what is drawn while paused. The purchase
 * callbacks tell the pause menu whether this game asked for the purchase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using PixelEngine;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;

namespace AdventureLib
{
    public enum EActionContextDisplayType
    {
        GamePad = 0,
        Keyboard = 1,
        Touch = 2
    }

    /// <summary>
    /// Main game class: input setup, resizing, pause menu, purchases and debug pausing.
    /// </summary>
    public class AdventureGame : PixGame2D
    {
        public const float DefaultBloomSaturation = 1.25f;
        public const float DefaultBaseSaturation = 1.0f;
        public const float DefaultBloomThreshold = 0.7f;
        public const float DefaultBloomBlur = 3.0f;

		/// <summary>
		/// Null when the running PixGame is not an AdventureGame, because the cast uses as.
		/// </summary>
		public static AdventureGame Instance => PixGame.Instance as AdventureGame;

        public static bool DoDebug { get; set; }

        public static bool UseTouchControls { get; set; }

		public static EActionContextDisplayType? ForceActionContextDisplayType { get; set; }

        // Whether the game opens with the company logo.
        public bool ShowLogo { get; set; }

        /// <summary>
        /// Set only by PurchaseGame and cleared after GamePurchased, so a purchase reported without
        /// a prior request reaches the pause menu as false.
        /// </summary>
        private bool purchaseRequested;

        // Debug pause, frame advance and UI toggle
        private bool pauseNextFrame;
        /// <summary>
        /// Holds the UI root that ToggleUI took away, so a later press can put it back.
        /// </summary>
        private UIElement hiddenRootElement;

        static AdventureGame()
        {
            // Touch controls start on only where IsTouchOnly holds; the setter can still change
            // this later.
            UseTouchControls = IsTouchOnly;
        }

        public AdventureGame(int screenWidth, int screenHeight)
            : base(screenWidth, screenHeight)
        {
            ShowLogo = true;

            PixelScale = 7;
            AboutDialog.NinePatchImage = "PopupOutlineNinePatch";
		}

		public override void Initialize()
        {
            base.Initialize();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Button examples are all using full-size text
            PixUI.DefaultScale = 1.0f;
        }

        
        public override void ResizeScreen(int newWidth, int newHeight, bool gameSizeOnly)
        {
            base.ResizeScreen(newWidth, newHeight, gameSizeOnly);

            // AdventureGameState.Instance may be null during a resize, so layout and camera are
            // refreshed only once a state exists.
            if (AdventureGameState.Instance != null)
            {
                AdventureGameState.Instance.ResizeScreen();
                Instance.UserInterface.NeedLayoutUpdate = true;

                // Set before UpdateCamera so this update places the camera for the new size at
                // once.
                AdventureGameState.Instance.MoveCameraInstantly = true;
                AdventureGameState.Instance.UpdateCamera();
            }
        }

        protected void ConfigureInput()
        {
            InputManager.AddDefaultMappings(true);

            // The chained assignment gives PixUI and GameMenuButton the same pressed and unpressed
            // images.
            PixUI.DefaultPressedNinePatch = GameMenuButton.PressedNinePatch = GetImage("ButtonPressed");
            PixUI.DefaultUnpressedNinePatch = GameMenuButton.UnpressedNinePatch = GetImage("ButtonUnpressed");

            // Padding follows the pixel scale: with the constructor's scale of 7 this gives 21
            // horizontal and 14 vertical.
            TextTouchButton.DefaultTextHorizontalPadding = PixelScale * 3;
            TextTouchButton.DefaultTextVerticalPadding = PixelScale * 2;
        }

        public virtual void ShowPauseMenu()
        {
            Instance.PlaySound("MenuSelect");
            // Clears pressed input so the pause menu does not read the press that opened it.
            InputManager.ClearPressed();
            Instance.PushGameState("PauseMenu", false);
        }

        public void ShowMoreGames()
        {
            Instance.ShowCompanyInStore();
        }

        public override void LostControl()
        {
            base.LostControl();
        }

        public override void PurchaseGame()
        {
            purchaseRequested = true;

            base.PurchaseGame();
        }

        public override void GamePurchased()
        {
            base.GamePurchased();

            PauseMenuState pauseState = GetGameState("PauseMenu") as PauseMenuState;
            // Passes whether this game asked for the purchase, letting the menu tell its own
            // request apart from any other purchase report.
            pauseState.GamePurchased(purchaseRequested);

            purchaseRequested = false;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Need handling here since we Pause MonoGame
            if (pauseNextFrame)
            {
                // pauseNextFrame was set by AdvanceFrame on the previous update, so exactly one
                // unpaused base.Update has run since ResumeGame.
                PauseGame();
                pauseNextFrame = false;
            }
            if (InputManager.WasClicked("Pause"))
            {
                if (Paused)
                {
                    ResumeGame();
                }
                else
                {
                    PauseGame();
                }
            }
            else if (InputManager.WasClicked("AdvanceFrame"))
            {
                // Pause is checked first, so pressing both keys in one frame only toggles pausing.
                ResumeGame();
                pauseNextFrame = true;
            }
            if (Paused && InputManager.WasClicked("ToggleUI"))
            {
                // Each press moves one step through a cycle: scene and UI, then scene only, then
                // UI only with the scene hidden, then both again.
                if (AdventureGameState.Instance.DrawScene && Instance.UserInterface.RootUIElement != null)
                {
                    hiddenRootElement = Instance.UserInterface.RootUIElement;
                    Instance.UserInterface.RootUIElement = null;
                }
                else if (AdventureGameState.Instance.DrawScene)
                {
                    AdventureGameState.Instance.DrawScene = false;
                    // hiddenRootElement is null if the first step was skipped because there was no UI.
                    Instance.UserInterface.RootUIElement = hiddenRootElement;
                }
                else
                {
                    AdventureGameState.Instance.DrawScene = true;
                }
            }
        }

        public override void Draw()
        {
            base.Draw();
        }
    }
}
