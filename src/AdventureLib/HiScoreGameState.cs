/*
 * Adds an attract, play and game-over cycle with a five-entry high-score table to the arcade
 * state. Initialize is overridden so Start shows the attract screen with logo and scores instead
 * of starting play. In attract mode, ArcadeButton1 plays a sound, and after 0.75 seconds Update
 * sets doStartGame; the following Update calls StartGame, and UpdateGame then drives the optional
 * wave handler. GameOver goes through StopGame to DoStopGame, which shows the game-over panel with
 * either initials entry or a two-second timer; AddScore then inserts and saves the score, or
 * ShowAttract returns directly. Scores persist in PixSaveState under keys built from ShortName,
 * slot index and field name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using PixelEngine;
using System;
using System.Linq;

namespace AdventureLib
{
	public class HiScoreGameState: ArcadeGameState
	{
		/// <summary>
		/// Starts at -1 so the Score = 0 in StartGame differs and refreshes the score text on the
		/// first game.
		/// </summary>
		private int score = -1;
		/// <summary>
		/// Copied into HiScores only when no saved scores exist; it must hold at most five entries.
		/// </summary>
		protected HiScore[] defaultHiScores;

		private Dock attractDock;
		protected ImageElement logoImage;
		private VerticalStack hiScoreStack;
		
		private Dock gameOverDock;
		private ArcadeTextBlock gameOverText;
		private HiScoreEntryUI hiScoreEntryUI;
		private Dock hiScoreEntryDock;

		private ArcadeTextBlock scoreText;
		private ArcadeTextBlock hiScoreText;

		private PixRectangle attractBackground;
		protected PixRectangle gameBackground;

		/// <summary>
		/// Countdown between the start press and StartGame.
		/// </summary>
		float startSeconds;
		/// <summary>
		/// Countdown on the game-over screen; positive only when the score did not make the table.
		/// </summary>
		float gameOverSeconds;

		public ArcadeLifeHandler LifeHandler { get; private set; }
		public ArcadeGameWaveHandler WaveHandler { get; private set; }
		
		/// <summary>
		/// The setter touches the display only when the value changes, and the hi-score text
		/// follows once the score passes the top entry, e.g. top 4200 and score 4210 show 04210 in
		/// both.
		/// </summary>
		public int Score
		{
			get { return score; }
			set
			{
				if (score != value)
				{
					score = value;
					// "00000" pads to five digits, e.g. 42 becomes 00042; larger values print in
					// full.
					scoreText.Text = score.ToString("00000");
					if (score > HiScores[0].Score)
					{
						hiScoreText.Text = score.ToString("00000");
					}
				}
			}
		}

		public int GoldScore { get; set; }
		public int SilverScore { get; set; }
		public int BronzeScore { get; set; }
		public int ScoreRound { get; set; }

		public HiScore[] HiScores { get; private set; }

		protected HelpDisplay helpDisplay;

		public static string StartText = "Insert Coin";

		public PixColor AttractBackgroundColor { get { return attractBackground.Color; } }

		public float LogoScale
		{
			get { return logoImage.Scale; }
			set { logoImage.Scale = value; }
		}

		public string PlaySound { get; set; }

		public HiScoreGameState(string shortName, string name, int width, int height) : this(shortName, name, width, height, PixColor.Black, PixColor.Black)
		{ }

		public HiScoreGameState(string shortName, string name, int width, int height, PixColor attractBackgroundColor, PixColor gameBackgroundColor) : base(shortName, name, width, height)
		{
			ShortName = shortName;
			PlaySound = "CoinInsert";
			// Replaces the scene the base constructor created; Start pushes whichever scene this
			// field holds.
			scene = new PixPixelScene();

			// Five slots, matching the save keys 0 to 4;
			// entries are filled in place, which works because HiScore is a struct.
			HiScores = new HiScore[5];

			BronzeScore = 1000;
			SilverScore = 3000;
			GoldScore = 5000;
			ScoreRound = 10;

			attractBackground = new PixRectangle();
			attractBackground.DrawAbsolute = true;
			attractBackground.Color = attractBackgroundColor;
			// Both backgrounds share a depth; ClearScene and DoStopGame put only one of them in
			// the scene after removing all objects.
			attractBackground.Depth = 0.99f;

			gameBackground = new PixRectangle();
			gameBackground.DrawAbsolute = true;
			gameBackground.Color = gameBackgroundColor;
			gameBackground.Depth = 0.99f;

			attractDock = new Dock();
			attractDock.HorizontalAlignment = EHorizontalAlignment.Center;
			attractDock.VerticalAlignment = EVerticalAlignment.Center;
			attractDock.Width = ArcadeScreenRectangle.Width - ArcadePixelScale * 4;
			attractDock.Height = ArcadeScreenRectangle.Height - ArcadePixelScale * 4;
			mainDock.Children.Add(attractDock);
			{
				VerticalStack topBox = new VerticalStack();
				topBox.HorizontalAlignment = EHorizontalAlignment.Stretch;
				topBox.VerticalAlignment = EVerticalAlignment.Center;
				// The logo image name is ShortName followed by "Logo", drawn at the arcade pixel
				// scale.
				topBox.Children.Add(logoImage = new ImageElement(shortName + "Logo") { HorizontalAlignment = EHorizontalAlignment.Center, Scale = ArcadePixelScale });
				topBox.Children.Add(new ArcadeTextBlock("\n\nHi Scores\n") { HorizontalAlignment = EHorizontalAlignment.Center });
				hiScoreStack = new VerticalStack();
				hiScoreStack.HorizontalAlignment = EHorizontalAlignment.Center;
				topBox.Children.Add(hiScoreStack);
				// StartText is read here at construction, so changing it later does not affect
				// instances already built.
				topBox.Children.Add(new ArcadeTextBlock("\n\n\n" + StartText) { HorizontalAlignment = EHorizontalAlignment.Center });
				attractDock.Children.Add(topBox);
			}

			{
				VerticalStack leftBox = new VerticalStack();
				leftBox.Children.Add(new ArcadeTextBlock("Score"));
				scoreText = new ArcadeTextBlock();
				leftBox.Children.Add(scoreText);
				arcadeDock.Children.Add(leftBox);
			}
			{
				VerticalStack rightBox = new VerticalStack();
				rightBox.HorizontalAlignment = EHorizontalAlignment.Right;
				arcadeDock.Children.Add(rightBox);
				rightBox.Children.Add(new ArcadeTextBlock("Hi Score"));
				hiScoreText = new ArcadeTextBlock() { HorizontalAlignment = EHorizontalAlignment.Center };
				rightBox.Children.Add(hiScoreText);
			}

			{
				gameOverDock = new Dock();
				gameOverDock.HorizontalAlignment = EHorizontalAlignment.Center;
				gameOverDock.VerticalAlignment = EVerticalAlignment.Center;
				gameOverDock.Width = ArcadeScreenRectangle.Width - ArcadePixelScale * 4;
				gameOverDock.Height = ArcadeScreenRectangle.Height - ArcadePixelScale * 4;
				mainDock.Children.Add(gameOverDock);

				VerticalStack box = new VerticalStack();
				box.HorizontalAlignment = EHorizontalAlignment.Center;
				box.VerticalAlignment = EVerticalAlignment.Center;
				gameOverDock.Children.Add(box);
				gameOverText = new ArcadeTextBlock("Game Over") { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center };
				box.Children.Add(gameOverText);
				
				// When initials entry finishes, the parameterless AddScore records the score and
				// returns to attract mode.
				hiScoreEntryUI = new HiScoreEntryUI() { FinishAction = AddScore, HorizontalAlignment = EHorizontalAlignment.Center };
				box.Children.Add(hiScoreEntryUI);

				hiScoreEntryDock = new Dock();
				hiScoreEntryDock.Visible = false;
				hiScoreEntryDock.HorizontalAlignment = EHorizontalAlignment.Stretch;
				hiScoreEntryDock.HorizontalPadding = System.Math.Max(PixGame.Instance.TitleSafeArea.X, PixGame.PixelScale * 2);
				hiScoreEntryDock.VerticalAlignment = EVerticalAlignment.Stretch;
				hiScoreEntryDock.VerticalPadding = System.Math.Max(PixGame.Instance.TitleSafeArea.Y, PixGame.PixelScale * 2);
				mainDock.Children.Add(hiScoreEntryDock);
				{
					VerticalStack leftStack = new VerticalStack();
					leftStack.HorizontalAlignment = EHorizontalAlignment.Left;
					leftStack.VerticalAlignment = EVerticalAlignment.Bottom;
					hiScoreEntryDock.Children.Add(leftStack);
					leftStack.Children.Add(new ScalableTouchButton("MenuUp", "ArrowUp"));
					leftStack.Children.Add(new ScalableTouchButton("MenuDown", "ArrowDown"));
				}

				// Touch controls for initials entry, shown only when ShowTouchControls is set.
				hiScoreEntryDock.Children.Add(new ScalableTouchButton("ArcadeButton1", "ArrowRight") { HorizontalAlignment = EHorizontalAlignment.Right, VerticalAlignment = EVerticalAlignment.Bottom });
			}

			// Touch back button, visible while playing when touch controls are on.
			arcadeButtonDock.Children.Add(new ScalableTouchButton("ArcadeQuit", "ArrowBack") { HorizontalAlignment = EHorizontalAlignment.Right, VerticalAlignment = EVerticalAlignment.Bottom });
		}
		
		/// <summary>
		/// Ensures InitializeScores runs once per instance, on the first Start.
		/// </summary>
		bool scoresLoaded;

		/// <summary>
		/// Saved scores win; defaults are used only when nothing is saved, and otherwise the five
		/// slots keep their zero values.
		/// </summary>
		public void InitializeScores()
		{
			scoresLoaded = true;
			if (!LoadScores() && defaultHiScores != null)
			{
				int a = 0;
				foreach (HiScore hs in defaultHiScores)
					HiScores[a++] = hs;
			}
		}

		/// <summary>
		/// Replaces the base behaviour of starting a game at once: it adds the attract background
		/// and shows the menu and scores.
		/// </summary>
		public override void Initialize()
		{
			scene.AddObject(attractBackground);

			ShowAttract();
		}

		public override void Start()
		{
			if (!scoresLoaded)
				InitializeScores();
			ClearScene();

			base.Start();

			if (AppStore.LeaderboardInterface != null)
			{
				// leaderboardButton exists here because AddButtons ran during base construction
				// for this type whenever a leaderboard interface exists; it is hidden in trial
				// mode.
				leaderboardButton.Visible = !PixGame.Instance.IsTrialMode;
			}
		}

		protected void SetLifeHandler(ArcadeLifeHandler lifeHandler)
		{ SetLifeHandler(lifeHandler, true); }

		/// <summary>
		/// The life UI is added hidden; StartGame and DoStopGame switch it through SetVisibility.
		/// </summary>
		protected void SetLifeHandler(ArcadeLifeHandler lifeHandler, bool addToDock)
		{
			LifeHandler = lifeHandler;
			if (addToDock)
			{
				UIElement ui = lifeHandler.GetUIElement();
				arcadeDock.Children.Add(ui);
				ui.Visible = false;
			}
		}

		/// <summary>
		/// Reached from initials entry or from the game-over timer.
		/// </summary>
		private void AddScore()
		{
			AddScore(Score, hiScoreEntryUI.Initials, true);
			hiScoreEntryUI.Visible = false;
			hiScoreEntryDock.Visible = false;
			ShowAttract();
		}

		/// <summary>
		/// Finds the first slot whose score is less than or equal to the new one, shifts that slot
		/// and those below down by one so the last entry drops off, then writes the new entry in
		/// place. Ties rank above the older entry, e.g. [5000,3000,1000,500,0] plus 3000 becomes
		/// [5000,3000(new),3000,1000,500]. Scores are saved only when inserted.
		/// </summary>
		public bool AddScore(int score, string name, bool isPlayer)
		{
			bool found = false;
			for (int a = 0; a < HiScores.Length; a++)
			{
				if (score >= HiScores[a].Score)
				{
					if (a < HiScores.Length - 1)
						Array.Copy(HiScores, a, HiScores, a + 1, HiScores.Length - (a + 1));
					HiScores[a].Score = score;
					HiScores[a].Name = name;
					HiScores[a].IsPlayerScore = isPlayer;
					found = true;
					break;
				}
			}

			if (found)
			{
				SaveScores();
			}

			return found;
		}

		/// <summary>
		/// Must be positive and at least the fifth entry. This matches AddScore's &gt;= test, so
		/// any score that passes here is inserted; a score of 0 never qualifies, even against an
		/// empty table.
		/// </summary>
		public bool IsHiScore(int score)
		{
			return score > 0 && score >= HiScores[HiScores.Length - 1].Score;
		}

		/// <summary>
		/// Keys look like ShortName + "3Name". Writing to disk happens through PixSaveState.Save,
		/// which Update calls when the player backs out.
		/// </summary>
		public void SaveScores()
		{
			for (int a = 0; a < HiScores.Length; a++)
			{
				PixSaveState.SetInt(ShortName + a.ToString() + "Score", HiScores[a].Score);
				PixSaveState.SetString(ShortName + a.ToString() + "Name", HiScores[a].Name);
				PixSaveState.SetBool(ShortName + a.ToString() + "IsPlayerScore", HiScores[a].IsPlayerScore);
			}
		}

		/// <summary>
		/// Only the slot-0 score key decides whether saved data exists; each slot is reset first,
		/// so any missing key leaves 0, "" or false.
		/// </summary>
		public bool LoadScores()
		{
			if (!PixSaveState.HasKey(ShortName + "0Score"))
				return false;

			for (int a = 0; a < HiScores.Length; a++)
			{
				HiScores[a].Score = 0;
				HiScores[a].Name = "";
				HiScores[a].IsPlayerScore = false;
				// Passing the element's fields by ref writes straight into the array slot, because
				// HiScore is a struct.
				PixSaveState.TryGetInt(ShortName + a.ToString() + "Score", ref HiScores[a].Score);
				PixSaveState.TryGetString(ShortName + a.ToString() + "Name", ref HiScores[a].Name);
				PixSaveState.TryGetBool(ShortName + a.ToString() + "IsPlayerScore", ref HiScores[a].IsPlayerScore);
			}
			return true;
		}

		protected override void ShowAttract()
		{
			base.ShowAttract();

			PixGame.InputManager.ClearPressed();
			gameOverDock.Visible = false;
			attractDock.Visible = true;
			arcadeDock.Visible = false;
			// Resets the hi-score display to the current top entry, undoing any live update made
			// by the Score setter.
			hiScoreText.Text = HiScores[0].Score.ToString("00000");
			hiScoreStack.Children.Clear();
			for (int a = 0; a < HiScores.Length; a++)
				hiScoreStack.Children.Add(new ArcadeTextBlock((a + 1).ToString() + " " + HiScores[a].Name + "  " + HiScores[a].Score.ToString("00000")));
		}

		/// <summary>
		/// base.StartGame sets PlayingGame before ClearScene runs, so ClearScene adds the game
		/// background.
		/// </summary>
		public override void StartGame()
		{
			base.StartGame();
			ClearScene();
			attractDock.Visible = false;
			arcadeDock.Visible = true;
			if (LifeHandler != null)
			{ 
				LifeHandler.SetVisibility(true);
			}
			// A new wave handler is fetched for each game; the default returns null, so no waves
			// run.
			WaveHandler = GetWaveHandler();
			if (WaveHandler != null)
				WaveHandler.Initialize();
			// Resets the score and the text it drives; the -1 start value ensures the first game
			// refreshes it.
			Score = 0;
		}

		public virtual void StartWave()
		{
			if (WaveHandler != null)
				WaveHandler.StartWave();
		}

		public virtual void ResetWave()
		{
			if (WaveHandler != null)
				WaveHandler.ResetWave();
		}

		protected virtual ArcadeGameWaveHandler GetWaveHandler()
		{
			return null;
		}

		/// <summary>
		/// Keeps the game background only while a game is playing.
		/// </summary>
		public void ClearScene()
		{
			ArcadeParticleSystem.Clear();
			scene.RemoveAllObjects();
			if (PlayingGame)
			{
				scene.AddObject(gameBackground);
			}
		}

		/// <summary>
		/// Hides the life UI, stops the wave and swaps the scene to the attract background before
		/// showing game over.
		/// </summary>
		protected override void DoStopGame()
		{
			base.DoStopGame();
			if (LifeHandler != null)
			{
				LifeHandler.SetVisibility(false);
			}
			if (WaveHandler != null)
			{
				WaveHandler.StopWave();
			}
			scene.RemoveAllObjects();
			scene.AddObject(attractBackground, true);
			PlayingGame = false;

			arcadeOuterDock.Visible = false;
			arcadeButtonDock.Visible = false;
			gameOverDock.Visible = true;
			
			// A table score opens initials entry and leaves the timer at 0, so entry must finish
			// through its FinishAction; otherwise a two-second timer leads back to ShowAttract.
			if (IsHiScore(Score))
			{
				hiScoreEntryUI.Visible = true;
				hiScoreEntryDock.Visible = ShowTouchControls;
				hiScoreEntryUI.Start();
				gameOverSeconds = 0;
			}
			else
			{
				hiScoreEntryUI.Visible = false;
				hiScoreEntryDock.Visible = false;
				gameOverSeconds = 2;
			}

			// Every final score is reported to the leaderboard, table entry or not.
			if (AppStore.LeaderboardInterface != null)
				AppStore.LeaderboardInterface.SetScore(ShortName, Score);

			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}

		protected virtual void ShowControls()
		{
			if (helpDisplay != null)
			{
				ShowContinuePopup(helpDisplay);
			}
		}

		public void GameOver()
		{
			StopGame();
		}

		public override void UpdateGame(float secondsElapsed)
		{
			base.UpdateGame(secondsElapsed);

			if (WaveHandler != null)
			{
				// Update returning false starts the next wave.
				if (!WaveHandler.Update(secondsElapsed))
					StartWave();
			}
		}

		public override void Update(float secondsElapsed)
		{
			// Set by the previous frame's countdown; StartGame runs before base.Update, so
			// PlayingGame is already true this frame.
			if (doStartGame)
			{
				doStartGame = false;
				StartGame();
			}

			base.Update(secondsElapsed);

			// The flag is set again further down, at countdown expiry, after this line, so it
			// carries into the next frame.
			doStartGame = false;
			// Both backgrounds follow the centred arcade rectangle each frame.
			gameBackground.DestRectangle = new Rectangle(ArcadeScreenRectangle.X + cameraXOffset, ArcadeScreenRectangle.Y + cameraYOffset, ArcadeScreenRectangle.Width, ArcadeScreenRectangle.Height);
			attractBackground.DestRectangle = gameBackground.DestRectangle;

			if (gameOverDock.Visible)
			{
				// Only the no-table-score path counts down here; initials entry ends through
				// AddScore.
				if (gameOverSeconds > 0)
				{
					gameOverSeconds -= secondsElapsed;
					if (gameOverSeconds <= 0)
					{
						if (hiScoreEntryUI.Visible)
							AddScore();
						else
							ShowAttract();
					}
				}
			}
			else if (!PlayingGame)
			{
				// While counting down, other input is ignored; expiry schedules StartGame for the
				// next frame.
				if (startSeconds > 0)
				{
					startSeconds -= secondsElapsed;
					if (startSeconds <= 0)
					{
						doStartGame = true;
					}
				}
				else
				{
					if (startSeconds <= 0 && PixGame.InputManager.WasClicked("ArcadeButton1"))
					{
						PixGame.Instance.PlaySound(PlaySound);
						// Gives 0.75 seconds between the coin sound and the start of the game.
						startSeconds = 0.75f;
					}
					else if (PixGame.InputManager.WasClicked("ArcadeButton2"))
					{
						// The leaderboard opens only outside trial mode and with an interface
						// present.
						if (!PixGame.Instance.IsTrialMode && AppStore.LeaderboardInterface != null)
						{
							PixGame.Instance.PlaySound("MenuSelect");
							AppStore.LeaderboardInterface.ShowScores(ShortName);
						}
					}
					else if (PixGame.InputManager.WasClicked("ArcadeQuit"))
					{
						PixGame.Instance.PlaySound("MenuBack");
						// Leaves the arcade state and saves the persisted data, including any high
						// scores.
						PixGame.Instance.PopGameState();
						PixSaveState.Save();
					}
					else if (PixGame.InputManager.WasClicked("ArcadeButton3"))
					{
						PixGame.Instance.PlaySound("MenuSelect");
						ShowControls();
					}
				}
			}
		}

		/// <summary>
		/// Set once the start countdown ends; Update starts the game at the beginning of the next
		/// frame.
		/// </summary>
		private bool doStartGame;
	}
}
