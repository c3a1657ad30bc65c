/*
 * A bordered touch button whose content is a centred TextBlock. Text, sizing sample, font, colour
 * and paddings pass straight through to that block. The one-argument constructor uses the button's
 * name as its label.
 */
namespace PixelEngine
{
    // Button with text
    public class TextTouchButton : BorderedTouchButton
    {
        /// <summary>
        /// Plain values, not multiplied by PixUI.DefaultScale, and read only when a button is
        /// built.
        /// </summary>
        public static float DefaultTextHorizontalPadding = 20;
        public static float DefaultTextVerticalPadding = 20;

        public static PixColor DefaultTextColor = PixUI.DefaultTextColor;

        public string Text { get => textBlock.Text; set => textBlock.Text = value; }
        public string SizeToText { get => textBlock.SizeToText; set => textBlock.SizeToText = value; }
        public PixFont Font { get => textBlock.Font; set => textBlock.Font = value; }
        public PixColor TextColor { get => textBlock.TextColor; set => textBlock.TextColor = value; }

        public float TextHorizontalPadding { get => textBlock.HorizontalPadding; set => textBlock.HorizontalPadding = value; }
        public float TextVerticalPadding { get => textBlock.VerticalPadding; set => textBlock.VerticalPadding = value; }

        public TextTouchButton(string name)
            : this(name, name)
        {
        }

        public TextTouchButton(string name, string text) : base(name, new TextBlock()
        {
            Text = text,
            HorizontalPadding = DefaultTextHorizontalPadding,
            HorizontalAlignment = EHorizontalAlignment.Center,
            VerticalPadding = DefaultTextVerticalPadding,
            VerticalAlignment = EVerticalAlignment.Center
        })
        {
            // Without simple images the base wraps the content in a NinePatch, whose child is
            // the text block.
            textBlock = (TextBlock)((NinePatch)Child).Child;
            // This has to follow the textBlock assignment, because the TextColor setter writes
            // through it.
            TextColor = DefaultTextColor;
        }

        private TextBlock textBlock;
    }
}
