/*
 * An image button that flips its pressed state on each release and reports every change through
 * HandlePressed. Outside simple-image mode it shows pressedButton or unpressedButton to match the
 * state.
 */
using System;


namespace PixelEngine
{
	// Stateful image button
	public class ImageToggleButton : ImageTouchButton
	{
		public Action<bool> HandlePressed { get; set; }

		private PixImage pressedButton;
		private PixImage unpressedButton;

		/// <summary>
		/// The parameterless form starts in simple-image mode with no image, so PressedChanged
		/// skips the image swap.
		/// </summary>
		public ImageToggleButton() : base("Toggle", (PixImage)null, true)
		{
            IsToggleButton = true;
		}

		public ImageToggleButton(PixImage pressedButton, PixImage unpressedButton) : base("Toggle", unpressedButton)
		{
			this.pressedButton = pressedButton;
			this.unpressedButton = unpressedButton;
			IsToggleButton = true;
		}

		protected override void PressedChanged()
		{
			base.PressedChanged();
            if (!useSimpleImages)
            {
			    imageElement.Image = Pressed ? pressedButton : unpressedButton;
            }

			if (HandlePressed != null)
				HandlePressed(Pressed);
		}
	}
}
