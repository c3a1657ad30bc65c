/*
 * Stretched touch button that shows an image followed by text; when URLs can be opened, it gets a
 * half-transparent white background while pressed.
 */
using PixelEngine;

namespace AdventureLib
{
	public class LogoTouchButton : TouchButton
	{
		public LogoTouchButton(string name, string imageName, string text) : base(name)
		{
			HorizontalAlignment = EHorizontalAlignment.Stretch;
			HorizontalStack contents = new HorizontalStack();
			contents.Children.Add(new ImageElement(imageName));
			contents.Children.Add(new TextBlock(text) { VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = PixGame.PixelScale * 5 });
			Child = contents;
		}

		protected override void PressedChanged()
		{
			base.PressedChanged();
			// If URLs cannot be opened, the background is never changed, so pressing gives no
			// visual feedback.
			if (AppStore.CanOpenURLs)
			{
				if (Pressed)
				{
					BackgroundColor = new PixColor(1, 1, 1, 0.5f);
				}
				else
				{
					BackgroundColor = PixColor.Transparent;
				}
			}
		}
	}
}
