/*
 * Shows one game tile for OtherGamesDisplay: a bordered image loaded from the Textures folder and
 * a description string. Each draw eases the image scale toward 1 when selected, or toward the
 * shared OtherGamesDisplay.SmallScale otherwise, and requests a new layout.
 */
using PixelEngine;

namespace AdventureLib
{
	public class GameDisplay : VerticalStack
	{
		public bool Selected
		{
			get => selected;
			set => selected = value;
		}

		public ImageElement Image
		{
			get => image;
			set => image = value;
		}

		public string Description => description;

		private ImageElement image;
		private string description;
		private bool selected;

		public GameDisplay(string imageName, string description)
		{
			this.description = description;
			Border border = new Border(PixColor.White, 3);
			border.BackgroundColor = PixColor.Black;
			image = new ImageElement() { Image = PixGame.Instance.AddImage(imageName, "Textures\\" + imageName) };
			border.Child = image;

			Children.Add(border);
			VerticalAlignment = EVerticalAlignment.Center;
			HorizontalPadding = 20;
		}

		/// <summary>
		/// Scale moves at 4 units per second and is clamped at its target; from 0.875, growing to 1
		/// takes about 0.03 seconds.
		/// </summary>
		protected override void DrawContents()
		{
			base.DrawContents();
			if (selected)
			{
				if (image.Scale < 1)
				{
					image.Scale += PixGame.Instance.SecondsElapsed * 4;
					if (image.Scale > 1)
					{
						image.Scale = 1;
					}
				}
			}
			else
			{
				if (image.Scale > OtherGamesDisplay.SmallScale)
				{
					image.Scale -= PixGame.Instance.SecondsElapsed * 4;
				}
				if (image.Scale < OtherGamesDisplay.SmallScale)
				{
					image.Scale = OtherGamesDisplay.SmallScale;
				}
			}
			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}
	}
}
