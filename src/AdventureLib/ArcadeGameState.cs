/*
 * Runs a pixel-scaled arcade mini-game inside a popup game state. The constructor builds nested
 * docks sized from the game's width and height times the shared static ArcadePixelScale. Start
 * pushes the state's own scene, sets up scissoring and calls Initialize, which by default starts
 * play at once. Each Update either performs a pending stop or, while PlayingGame is set, runs the
 * UpdateGame hook, then keeps the fade, particles, camera and scissor rectangle centred on the
 * screen. Stopping takes two steps: StopGame only raises a flag, and DoStopGame runs on the next
 * Update, which then returns early for that frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using PixelEngine;
using System;

namespace AdventureLib
{
	public class ArcadeGameState : PopupGameState
	{
		/// <summary>
		/// Shared by every arcade state. Start binds it to this state's scene only when it is set,
		/// while Stop, StartGame, DoStopGame, Update and DrawImages call it directly.
		/// </summary>
		public static PixelParticleSystem ArcadeParticleSystem { get; set; }
		/// <summary>
		/// Read by the constructor to size ArcadeScreenRectangle and the docks, so it must be set
		/// before any instance is built; at 0 every derived size is 0.
		/// </summary>
		public static int ArcadePixelScale { get; set; }
		/// <summary>
		/// Decides whether StartGame shows the on-screen button dock.
		/// </summary>
		public static bool ShowTouchControls { get; set; }

		public int ArcadeScreenWidth { get; private set; }
		public int ArcadeScreenHeight { get; private set; }
		/// <summary>
		/// Kept at the origin; the centring shift is added separately from cameraXOffset and
		/// cameraYOffset.
		/// </summary>
		public Rectangle ArcadeScreenRectangle { get; private set; }
		public bool PlayingGame { get; set; }
		public bool ConfirmOnExit { get; set; }
		public string ConfirmExitText { get; set; }
		public int ScreenWidth { get; private set; }
		public int ScreenHeight { get; private set; }

		/// <summary>
		/// World camera position; UpdateCamera subtracts the centring offset before handing it to
		/// the engine camera.
		/// </summary>
		public float CameraX { get; set; }
		public float CameraY { get; set; }

		public PixPixelScene Scene { get { return scene; } }
		public string ShortName { get; protected set; }

		public ScreenFade ScreenFade { get; set; }


		protected Dock mainDock;
		protected Dock arcadeOuterDock;
		protected Dock arcadeDock;
		protected Dock uiDock;
		protected Dock arcadeButtonDock;
		protected PixPixelScene scene;
		protected DialogButton leaderboardButton;

		/// <summary>
		/// Shift that centres the arcade rectangle on the real screen, recomputed by every
		/// UpdateCamera call.
		/// </summary>
		protected int cameraXOffset, cameraYOffset;

		private ArcadeTextBlock centerText;
		/// <summary>
		/// Set by StopGame and consumed by the next Update, which calls DoStopGame.
		/// </summary>
		private bool stopGameNextFrame;
		private DialogButton playButton;
		private VerticalStack buttonStack;
		/// <summary>
		/// Accumulates elapsed time and wraps back to 0 once it passes one second.
		/// </summary>
		private float simulateSeconds;

		static ArcadeGameState()
		{
		}

		public ArcadeGameState(string shortName, string name, int width, int height) : this(shortName, name, width, height, "ArcadeOutline")
		{ }

		public ArcadeGameState(string shortName, string name, int width, int height, string outlineImage) : this(shortName, name, width, height, outlineImage, PixGame.Instance.GetImage("PopupOutlineNinePatch"))
		{ }

		/// <summary>
		/// When false, Update does not check the quit inputs while a game is playing.
		/// </summary>
		protected bool canAbort = true;

		public ArcadeGameState(string shortName, string name, int width, int height, string outlineImage, PixImage popupNinePatch) : base(popupNinePatch)
		{
			ScreenWidth = width;
			ScreenHeight = height;
			ShortName = shortName;
			Name = name;
			UpdateWhenPaused = false;
			DrawScene = true;
			ConfirmOnExit = true;
			ConfirmExitText = "Are you sure you want to quit playing?";

			scene = new PixPixelScene();

			ArcadeScreenWidth = width;
			ArcadeScreenHeight = height;
			// Screen-space size of the game, e.g. width 160 at scale 3 gives a rectangle 480
			// pixels wide.
			ArcadeScreenRectangle = new Rectangle() { X = 0, Y = 0, Width = ArcadeScreenWidth * ArcadePixelScale, Height = ArcadeScreenHeight * ArcadePixelScale };
			ScreenFade = new ScreenFade() { IsFullscreen = false, DestRectangle = ArcadeScreenRectangle };

			mainDock = new Dock();
			Element = mainDock;

			arcadeOuterDock = new Dock();
			arcadeOuterDock.HorizontalAlignment = EHorizontalAlignment.Center;
			arcadeOuterDock.VerticalAlignment = EVerticalAlignment.Center;
			arcadeOuterDock.Width = ArcadeScreenRectangle.Width;
			arcadeOuterDock.Height = ArcadeScreenRectangle.Height;
			// Hidden until StartGame makes it visible.
			arcadeOuterDock.Visible = false;
			mainDock.Children.Add(arcadeOuterDock);

			arcadeDock = new Dock();
			arcadeDock.HorizontalAlignment = EHorizontalAlignment.Center;
			arcadeDock.VerticalAlignment = EVerticalAlignment.Center;
			// Inset by two arcade pixels on each side, e.g. 480 - 3 * 4 = 468 at scale 3.
			arcadeDock.Width = ArcadeScreenRectangle.Width - ArcadePixelScale * 4;
			arcadeDock.Height = ArcadeScreenRectangle.Height - ArcadePixelScale * 4;
			mainDock.Children.Add(arcadeDock);

			centerText = new ArcadeTextBlock() { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, Visible = false };
			arcadeDock.Children.Add(centerText);

			arcadeButtonDock = new Dock();
			arcadeButtonDock.Visible = false;
			arcadeButtonDock.HorizontalAlignment = EHorizontalAlignment.Stretch;
			// Padding is the title-safe margin or two engine pixels, whichever is larger.
			arcadeButtonDock.HorizontalPadding = System.Math.Max(PixGame.Instance.TitleSafeArea.X, PixGame.PixelScale * 2);
			arcadeButtonDock.VerticalAlignment = EVerticalAlignment.Stretch;
			arcadeButtonDock.VerticalPadding = System.Math.Max(PixGame.Instance.TitleSafeArea.Y, PixGame.PixelScale * 2);
			mainDock.Children.Add(arcadeButtonDock);

			uiDock = new Dock();
			uiDock.HorizontalAlignment = EHorizontalAlignment.Stretch;
			uiDock.HorizontalPadding = System.Math.Max(PixGame.Instance.TitleSafeArea.X, PixGame.PixelScale * 2);
			uiDock.VerticalAlignment = EVerticalAlignment.Stretch;
			uiDock.VerticalPadding = System.Math.Max(PixGame.Instance.TitleSafeArea.Y, PixGame.PixelScale * 2);
			// With a secondary UI the menu buttons move there on a black background instead of
			// sitting over the game area.
			if (PixGame.Instance.SecondaryUI != null)
			{
				ShowPopupsInSecondaryUI = true;
				SecondaryElement = uiDock;
				uiDock.BackgroundColor = PixColor.Black;
			}
			else
			{
				mainDock.Children.Add(uiDock);
			}

			// Virtual call from the constructor: an override runs before the derived constructor's
			// body, so fields that body assigns are not set yet.
			AddButtons();
		}

		public virtual void AddButtons()
		{
			buttonStack = new VerticalStack();
			buttonStack.HorizontalAlignment = PixGame.Instance.SecondaryUI != null ? EHorizontalAlignment.Center : EHorizontalAlignment.Left;
			buttonStack.VerticalAlignment = PixGame.Instance.SecondaryUI != null ? EVerticalAlignment.Center : EVerticalAlignment.Top;
			uiDock.Children.Add(buttonStack);

			// The button names match the inputs HiScoreGameState.Update checks with WasClicked:
			// ArcadeButton1 plays, ArcadeButton3 is help, ArcadeButton2 is the leaderboard and
			// ArcadeQuit goes back.
			playButton = new DialogButton("ArcadeButton1", "Play Game") { HorizontalAlignment = EHorizontalAlignment.Stretch };
			buttonStack.Children.Add(playButton);
			DialogButton helpButton = new DialogButton("ArcadeButton3", "Help") { HorizontalAlignment = EHorizontalAlignment.Stretch };
			buttonStack.Children.Add(helpButton);
			// leaderboardButton is created only for HiScoreGameState instances while a leaderboard
			// interface exists; otherwise it stays null.
			if (this is HiScoreGameState && AppStore.LeaderboardInterface != null)
			{
				leaderboardButton = new DialogButton("ArcadeButton2", AppStore.LeaderboardInterface.BoardName);
				buttonStack.Children.Add(leaderboardButton);
			}
			DialogButton quitButton = new DialogButton("ArcadeQuit", "Back") { HorizontalAlignment = EHorizontalAlignment.Stretch };
			buttonStack.Children.Add(quitButton);
		}


		public override void Start()
		{
			base.Start();
			// Dims the area around the game to 20% white.
			PixGame.Instance.BackgroundColor = PixColor.White * 0.2f;
			ScreenFade.SetScene(Scene);
			stopGameNextFrame = false;
			PlayingGame = false;

			// Pushed here and popped in Stop. UpdateCamera then sets the scene's scissor
			// rectangle.
			PixGame.Instance.PushScene(scene);
			UpdateCamera();

			Scene.ScissorEnabled = true;
			if (ArcadeParticleSystem != null)
				ArcadeParticleSystem.SetScene(Scene);

			// Runs last, so overrides see the scene pushed and the particle system bound to it.
			Initialize();
		}

		public virtual void Initialize()
		{
			StartGame();
		}

		public override void Stop()
		{
			base.Stop();
			ArcadeParticleSystem.Clear();
			// Pops the scene that Start pushed.
			PixGame.Instance.PopScene();
		}

		public virtual void StartGame()
		{
			if (buttonStack != null)
			{
				buttonStack.Visible = false;
			}
			// Clears pending presses so the press that started the game is not read as game input.
			PixGame.InputManager.ClearPressed();
			ArcadeParticleSystem.Clear();
			arcadeOuterDock.Visible = true;
			arcadeButtonDock.Visible = ShowTouchControls;

			PlayingGame = true;

			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}

		protected virtual void ShowAttract()
		{
			if (buttonStack != null)
			{
				buttonStack.Visible = true;
			}
			
			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}

		public virtual void UpdateGame(float secondsElapsed) { }

		/// <summary>
		/// The stop is deferred: the rest of this frame completes and DoStopGame runs at the start
		/// of the next Update.
		/// </summary>
		public virtual void StopGame()
		{
			centerText.Visible = false;
			stopGameNextFrame = true;
		}

		protected virtual void DoStopGame()
		{
			ArcadeParticleSystem.Clear();
		}

		public void SetCenterText(string text)
		{
			SetCenterText(text, true);
		}

		/// <summary>
		/// Passing false for updateUI skips requesting a layout pass.
		/// </summary>
		public void SetCenterText(string text, bool updateUI)
		{
			centerText.Text = text;
			centerText.Visible = true;
			if (updateUI)
			{
				PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
			}
		}

		public void ClearCenterText()
		{
			centerText.Visible = false;
		}

		public void UpdateCamera()
		{
			// E.g. a 1280-wide screen and a 480-wide rectangle give an offset of 400; a rectangle
			// wider than the screen gives a negative offset.
			cameraXOffset = (PixGame.Instance.ScreenWidth - ArcadeScreenRectangle.Width) / 2;
			cameraYOffset = (PixGame.Instance.ScreenHeight - ArcadeScreenRectangle.Height) / 2;

			PixGame2D.Instance.CameraX = CameraX - cameraXOffset;
			PixGame2D.Instance.CameraY = CameraY - cameraYOffset;

			Rectangle screenRect = ArcadeScreenRectangle;
			screenRect.X += cameraXOffset;
			screenRect.Y += cameraYOffset;
			// When the game is larger than the screen, the scissor area is clamped to the whole
			// screen on that axis and starts at 0.
			if (screenRect.Width > PixGame.Instance.ScreenWidth)
			{
				screenRect.Width = PixGame.Instance.ScreenWidth;
				screenRect.X = 0;
			}
			if (screenRect.Height > PixGame.Instance.ScreenHeight)
			{
				screenRect.Height = PixGame.Instance.ScreenHeight;
				screenRect.Y = 0;
			}
			Scene.ScissorRectangle = screenRect;
		}

		public override void Update(float secondsElapsed)
		{
			simulateSeconds += secondsElapsed;
			if (simulateSeconds > 1)
				simulateSeconds = 0;

			// The early return skips UpdateGame, base.Update, the fade, the particles and the
			// camera for that frame.
			if (stopGameNextFrame)
			{
				stopGameNextFrame = false;
				DoStopGame();
				return;
			}

			if (PlayingGame)
			{
				UpdateGame(secondsElapsed);
				if (canAbort)
				{
					// Quit is checked after UpdateGame, so the game logic still runs in the frame
					// the player quits.
					if (PixGame.InputManager.WasClicked("ArcadeQuit") || PixGame.InputManager.WasClicked("Escape"))
					{
						Quit();
					}
				}
			}

			base.Update(secondsElapsed);

			// The fade area follows the centred rectangle, since the offsets may have changed.
			ScreenFade.DestRectangle = new Rectangle(ArcadeScreenRectangle.X + cameraXOffset, ArcadeScreenRectangle.Y + cameraYOffset, ArcadeScreenRectangle.Width, ArcadeScreenRectangle.Height);
			ScreenFade.Update(secondsElapsed);

			ArcadeParticleSystem.Update(secondsElapsed);

			// Recentres only while this state's scene is the engine's current scene, so another
			// scene pushed above it keeps its own camera.
			if(PixGame.Instance.Scene == Scene)
				UpdateCamera();
		}

		public virtual void Quit()
		{
			// When confirming, the game is paused until the player answers; either answer resumes
			// and closes the dialog, and "Yes" then stops.
			if (ConfirmOnExit)
			{
				PixGame.Instance.PauseGame();
				ShowPopup(ConfirmExitText, new DialogInput[]
				{
					new DialogInput(){Text = "No", ButtonName = "ContinueOrBack", Action = PixGame.Instance.ResumeGame, CloseOnInput = true },
					new DialogInput(){Text = "Yes, Quit", ButtonName = "PurchaseGame", Action = ConfirmQuit, CloseOnInput = true },
				});
			}
			else
			{
				// Clears pending presses before stopping so the quit press is not read by whatever
				// handles the next frame.
				PixGame.InputManager.ClearPressed();
				StopGame();
			}
		}

		/// <summary>
		/// Action of the "Yes, Quit" choice; it resumes first because Quit paused the game before
		/// showing the dialog.
		/// </summary>
		private void ConfirmQuit()
		{
			PixGame.Instance.ResumeGame();
			PixGame.InputManager.ClearPressed();
			StopGame();
		}

		/// <summary>
		/// Draw order: base popup, particles, the game only while playing, then the fade last.
		/// </summary>
		public override void DrawImages()
		{
			base.DrawImages();

			ArcadeParticleSystem.Draw();

			if (PlayingGame)
			{
				DrawGame();
			}

			if (ScreenFade.Visible)
				ScreenFade.Draw();
		}

		/// <summary>
		/// Hook for subclasses to draw the running game; empty here.
		/// </summary>
		public virtual void DrawGame()
		{ }
	}
}
