/*
 * A horizontal carousel of GameDisplay tiles, with the selected game's description docked at the
 * bottom. MenuRight and MenuLeft move the selection with wraparound and play a sound. SelectIndex
 * flags one tile as selected and the rest as not, and GameDisplay animates each scale toward 1 or
 * SmallScale. UpdateScale must run before tiles can shrink correctly, because SmallScale starts at
 * zero.
 */
using PixelEngine;
using System;
using System.Collections.Generic;

namespace AdventureLib
{
	public class OtherGamesDisplay : Dock
	{
		/// <summary>
		/// Static and shared by every GameDisplay, which reads it as the unselected target scale;
		/// it is set only by UpdateScale.
		/// </summary>
		public static float SmallScale;

		private HorizontalStack stack;
		private int selectedIndex;
		private GameDisplay selected;
		private TextBlock description;
		/// <summary>
		/// Counted once in the constructor and used only by UpdateScale.
		/// </summary>
		private int numGames;

		public OtherGamesDisplay(List<GameDisplay> games)
		{
			stack = new HorizontalStack();
			stack.HorizontalAlignment = EHorizontalAlignment.Center;
			stack.VerticalAlignment = EVerticalAlignment.Top;
			stack.VerticalPadding = 50;
			stack.Height = 600;
			foreach (var game in games)
			{
				stack.Children.Add(game);
			}
			numGames = stack.Children.Count;
			Children.Add(stack);

			description = new TextBlock();
			description.HorizontalAlignment = EHorizontalAlignment.Center;
			description.VerticalAlignment = EVerticalAlignment.Bottom;
			description.VerticalPadding = 50;
			Children.Add(description);
		}

		/// <summary>
		/// Sizes the shared unselected scale for the current screen width, then selects the first
		/// game with every tile snapped to its final size.
		/// </summary>
		public void UpdateScale()
		{
			// SmallScale is the scale of every unselected game, fitted so the row fills the
			// screen: width minus 60 per game and one full-size 400-wide image, shared by the
			// others. With 3 games on a 1280 screen: (1280-180-400)/(400*2) = 0.875. With one game
			// the divisor is zero and the result is infinite or NaN.
			SmallScale = (float)(PixGame.Instance.ScreenWidth - (60 * numGames) - (200 * 2)) / ((200 * 2) * (numGames - 1));
			SelectIndex(0, true);
		}

		public override void HandleInput(PixInputManager inputManager)
		{
			base.HandleInput(inputManager);

			if (inputManager.WasClicked("MenuRight"))
			{
				// Moving right past the last tile wraps to index 0; moving left past index 0 wraps
				// to the last tile.
				selectedIndex++;
				if (selectedIndex == stack.Children.Count)
				{
					selectedIndex = 0;
				}
				SelectIndex(selectedIndex, false);
				PixGame.Instance.PlaySound("MenuMove");
			}
			else if (inputManager.WasClicked("MenuLeft"))
			{
				selectedIndex--;
				if (selectedIndex == -1)
				{
					selectedIndex = stack.Children.Count - 1;
				}
				SelectIndex(selectedIndex, false);
				PixGame.Instance.PlaySound("MenuMove");
			}
		}

		/// <summary>
		/// The index must lie within the children range so that selected is set before its
		/// description is read. With instantly, scales are set directly; otherwise each GameDisplay
		/// animates toward its target.
		/// </summary>
		public void SelectIndex(int index, bool instantly)
		{
			selectedIndex = index;
			for (int i = 0; i < stack.Children.Count; i++)
			{
				if (i == selectedIndex)
				{
					selected = stack.Children[i] as GameDisplay;
					selected.Selected = true;
					if (instantly)
					{
						selected.Image.Scale = 1;
					}
				}
				else
				{
					var display = stack.Children[i] as GameDisplay;
					display.Selected = false;
					if (instantly)
					{
						display.Image.Scale = SmallScale;
					}
				}
			}
			description.Text = selected.Description;
			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}
	}
}
