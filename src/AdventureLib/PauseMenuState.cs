/*
 * Pause popup state. The constructor builds the menu from its flags and from the store's
 * capabilities, such as rating, more games and user exit. Start refreshes the trial-dependent
 * items, selects the first entry and pauses the game; Stop clears pressed input and resumes.
 * Instance points to the most recently constructed menu. Start Over, How To Play, About and exit
 * open confirmation or info popups on top of this state.
 */
using PixelEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace AdventureLib
{
	public class PauseMenuState : PopupGameState
	{
		/// <summary>
		/// Set by every constructor call, so it refers to the last pause menu built.
		/// </summary>
		public static PauseMenuState Instance { get; private set; }
		/// <summary>
		/// Used by both how-to-play layouts; unlike the other three texts, no default is given, so
		/// it is null until set.
		/// </summary>
		public string HowToPlayIntroText
		{
			get;
			set;
		}
		public string HowToPlayItemText
		{
			get;
			set;
		}
		public string HowToPlayInteractText
		{
			get;
			set;
		}
		public string HowToPlayOutroText
		{
			get;
			set;
		}

		private Dock mainDock;
		private GameMenu pauseMenu;
		private GameMenuItem purchaseMenuItem;
		private GameMenuItem rateGameItem;
		/// <summary>
		/// Decides the exit label, adds an overwrite warning to the restart prompt, and makes a
		/// restart delete save data.
		/// </summary>
		private bool canSave;

		/// <summary>
		/// Default: no extra items, no saving, restart allowed.
		/// </summary>
		public PauseMenuState() : this(null, false, true)
		{
		}

		public PauseMenuState(List<GameMenuItem> additionalMenuItems, bool canSave, bool canStartOver) : base(PixGame.Instance.GetImage("PopupOutlineNinePatch"))
		{
			Instance = this;
			this.canSave = canSave;
			HowToPlayInteractText = "Open doors, containers, etc.";
			HowToPlayItemText = "Pick up objects, drop them or\nuse the object you are carrying.";
			HowToPlayOutroText = "That's it! Experiment and have fun!";
			UpdateWhenPaused = true;
			DrawScene = false;
			mainDock = new Dock();
			Element = mainDock;
			// Kept in a field so UpdateTrialSensitiveUI can show or hide it.
			purchaseMenuItem = new GameMenuItem()
			{
				Name = "Get Full Game",
				SelectAction = PixGame.Instance.PurchaseGame
			};

			// Order: Continue, Start Over, How To Play, Get Full Game, Rate Game, More Games,
			// About, any extra items, then exit.
			List<GameMenuItem> menuItems = new List<GameMenuItem>();
			menuItems.Add(new GameMenuItem()
			{
				Name = "Continue",
				SelectAction = Close
			});
			if (canStartOver)
			{
				menuItems.Add(new GameMenuItem()
				{
					Name = "Start Over",
					SelectAction = RestartGame
				});
			}
			menuItems.Add(new GameMenuItem()
			{
				Name = "How To Play",
				SelectAction = ShowHowToPlay
			});
			menuItems.Add(purchaseMenuItem);
			if (AppStore.CanRateGame)
			{
				rateGameItem = new GameMenuItem()
				{
					Name = "Rate Game",
					SelectAction = PixGame.Instance.RateGame
				};
				menuItems.Add(rateGameItem);
			}
			if (AppStore.CanShowMoreGames)
			{
				menuItems.Add(new GameMenuItem()
				{
					Name = "More Games",
					SelectAction = AdventureGame.Instance.ShowMoreGames
				});
			}
			menuItems.Add(new GameMenuItem()
			{
				Name = "About",
				SelectAction = ShowAbout
			});
			if (additionalMenuItems != null)
			{
				foreach (var item in additionalMenuItems)
				{
					menuItems.Add(item);
				}
			}
			// The exit entry exists only when the store allows user exit, and its label depends on
			// canSave.
			if (AppStore.AllowsUserExit)
			{
				if (canSave)
				{
					menuItems.Add(new GameMenuItem()
					{
						Name = "Save and Exit",
						SelectAction = ShowExitConfirmation
					});
				}
				else
				{
					menuItems.Add(new GameMenuItem()
					{
						Name = "Exit Game",
						SelectAction = ShowExitConfirmation
					});
				}
			}

			pauseMenu = new GameMenu(menuItems, Close);
			pauseMenu.HorizontalAlignment = EHorizontalAlignment.Center;
			pauseMenu.VerticalAlignment = EVerticalAlignment.Center;
			pauseMenu.HorizontalPadding = PixGame.PixelScale * 2;
			pauseMenu.VerticalPadding = PixGame.PixelScale * 1;
			mainDock.Children.Add(pauseMenu);
		}

		/// <summary>
		/// Each opening refreshes the trial items and returns the selection to the first entry
		/// before the game is paused.
		/// </summary>
		public override void Start()
		{
			base.Start();
			UpdateTrialSensitiveUI();
			pauseMenu.SelectIndex(0, false);
			PixGame.Instance.PauseGame();
		}

		/// <summary>
		/// Pressed input is cleared before the game resumes.
		/// </summary>
		public override void Stop()
		{
			base.Stop();
			PixGame.InputManager.ClearPressed();
			PixGame.Instance.ResumeGame();
		}

		private void Close()
		{
			PixGame.InputManager.ClearPressed();
			PixGame.Instance.PopGameState();
		}

		/// <summary>
		/// Get Full Game is visible only in trial mode and Rate Game only outside it; rateGameItem
		/// stays null when the store cannot rate.
		/// </summary>
		public void UpdateTrialSensitiveUI()
		{
			if (purchaseMenuItem != null)
			{
				purchaseMenuItem.UIElement.Visible = PixGame.Instance.IsTrialMode;
			}
			if (rateGameItem != null)
			{
				rateGameItem.UIElement.Visible = !PixGame.Instance.IsTrialMode;
			}
		}

		/// <summary>
		/// Refreshes the menu after a purchase; with showPopup, any open popup is closed before the
		/// thank-you message is shown.
		/// </summary>
		public void GamePurchased(bool showPopup)
		{
			UpdateTrialSensitiveUI();
			pauseMenu.SelectIndex(0, false);
			if (showPopup)
			{
				ClosePopup();
				ShowPopup("Thank you for your purchase!\n\nBrarafen Software is a small, independent\ngame developer and every purchase is very\nmuch appreciated.", new DialogInput() { Text = "Continue", ButtonName = "ContinueOrBack", CloseOnInput = true });
			}
			UserInterface.NeedLayoutUpdate = true;
		}

		/// <summary>
		/// Only "Yes, Restart" runs ActuallyRestart; "No" just closes the prompt.
		/// </summary>
		private void RestartGame()
		{
			var message = "Are you sure you want to restart?";
			if (canSave)
			{
				message = "This will overwrite your current progress.\n" + message;
			}

			ShowPopup(message, new DialogInput() { Text = "No", ButtonName = "ContinueOrBack", CloseOnInput = true }, new DialogInput() { Text = "Yes, Restart", ButtonName = "PurchaseGame", Action = ActuallyRestart, CloseOnInput = true });
		}

		/// <summary>
		/// The menu closes first; with canSave, all save state and save data are deleted before the
		/// "InGame" state is set.
		/// </summary>
		private void ActuallyRestart()
		{
			Close();
			PixGame.Debug("Restarting");
			if (canSave)
			{
				PixSaveState.DeleteAll();
				PixSaveState.DeleteSaveData();
			}
			PixGame.Instance.SetGameState("InGame");
		}

		private void ShowHowToPlay()
		{
			// Touch controls get one text popup that uses only the intro text; the item, interact
			// and outro properties are ignored there.
			if (AdventureGame.UseTouchControls)
			{
				ShowPopup(HowToPlayIntroText + "\n\n" +
				"- Hold the arrow buttons to move.\n" +
				"- Use \"Interact\" to open doors, containers, etc.\n" +
				"- Use \"Item\" to pick up objects, drop them or\n" +
				"   use the object you are carrying.\n\n" +
				"That's it! Experiment and have fun!", new DialogInput() { Text = "Continue", ButtonName = "ContinueOrBack", CloseOnInput = true });
			}
			else
			{
				VerticalStack popup = new VerticalStack();
				popup.Children.Add(new TextBlock(HowToPlayIntroText));
				popup.Children.Add(new UIElement() { Height = PixGame.PixelScale * 3 });
				// The movement hint comes from the first matching case: 3DS, controller-first
				// input, mouse, touch, then a generic line.
				if (AppStore.StoreType == EAppStore.N3DS)
				{
					popup.Children.Add(new TextBlock("Use the Circle Pad or the +Control Pad to move."));
				}
				else if (PixGame.InputManager.UseControllerAsPrimaryInput())
				{
					popup.Children.Add(new TextBlock("Move with the Left Stick."));
				}
				else if (AppStore.HasMouse)
				{
					popup.Children.Add(new TextBlock("Move with the arrow keys or tap with the mouse."));
				}
				else if (PixGame.SupportsTouch)
				{
					popup.Children.Add(new TextBlock("Move with the touchscreen or Left Stick."));
				}
				else
				{
					popup.Children.Add(new TextBlock("Use the directional controls to move left and right."));
				}
				popup.Children.Add(new UIElement() { Height = PixGame.PixelScale * 3 });
				HorizontalStack interactInfo = new HorizontalStack();
				// With a controller as primary input the real button image is shown; otherwise
				// orange key labels are used.
				if (PixGame.InputManager.UseControllerAsPrimaryInput())
				{
					interactInfo.Children.Add(new ImageElement(PixGame.InputManager.GetInputImage("Interact")) { VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = PixGame.PixelScale * 2 });
				}
				else
				{
					interactInfo.Children.Add(new TextBlock("[x]") { TextColor = PixColor.Orange, VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = PixGame.PixelScale * 2 });
				}
				interactInfo.Children.Add(new TextBlock(HowToPlayInteractText) { VerticalAlignment = EVerticalAlignment.Center });
				popup.Children.Add(interactInfo);
				HorizontalStack itemInfo = new HorizontalStack() { VerticalPadding = PixGame.PixelScale * 3 };
				if (PixGame.InputManager.UseControllerAsPrimaryInput())
				{
					itemInfo.Children.Add(new ImageElement(PixGame.InputManager.GetInputImage("Item")) { VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = PixGame.PixelScale * 2 });
				}
				else
				{
					itemInfo.Children.Add(new TextBlock("[z]") { TextColor = PixColor.Orange, VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = PixGame.PixelScale * 2 });
				}
				itemInfo.Children.Add(new TextBlock(HowToPlayItemText) { VerticalAlignment = EVerticalAlignment.Center });
				popup.Children.Add(itemInfo);
				popup.Children.Add(new TextBlock(HowToPlayOutroText));

				ShowPopup(popup, new DialogInput() { Text = "Continue", ButtonName = "ContinueOrBack", CloseOnInput = true });
			}
		}

		private void ShowAbout()
		{
			AboutDialog about = new AboutDialog();
			// Closing the About dialog closes only the popup, leaving the pause menu open.
			about.CloseAction = ClosePopup;
			ShowPopup(about);
		}

		private void ShowExitConfirmation()
		{
			// "Yes, Exit" calls Exit and waits for the button release; unlike "No", it does not
			// close the prompt on input.
			ShowPopup("Are you sure you want to exit\nthe game?", new DialogInput() { Text = "No", ButtonName = "ContinueOrBack", CloseOnInput = true }, new DialogInput() { Text = "Yes, Exit", ButtonName = "PurchaseGame", Action = PixGame.Instance.Exit, WaitForRelease = true });
		}
	}
}
