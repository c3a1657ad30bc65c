/*
 * A text button that flips its pressed state on each release and shows onText while pressed and
 * offText otherwise, starting with offText.
 */
namespace PixelEngine
{
	// Stateful text button
	public class TextToggleButton : TextTouchButton
	{
        private string onText;
        private string offText;

		public TextToggleButton(string name, string onText, string offText) : base(name, offText)
		{
			this.onText = onText;
			this.offText = offText;
			IsToggleButton = true;
		}

		protected override void PressedChanged()
		{
			base.PressedChanged();

            Text = Pressed ? onText : offText;

		}
	}
}
