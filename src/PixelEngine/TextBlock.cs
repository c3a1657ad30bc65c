/*
 * Shows a string drawn with its font and scale, and caches the measured size it reports to layout.
 * SizeToText ties that size to a sample string, so changing the text does not resize the element.
 * Wrapped text is stored apart and turned into line-broken Text, either at once or on the next
 * draw. It is wrapped again whenever the laid-out width changes, and each wrap asks the user
 * interface for a new layout pass.
 */
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    // UI text block element
    public class TextBlock : UIElement
    {
        protected StringBuilder text;
        /// <summary>
        /// When this is non-null, size is measured from this string instead of the current text.
        /// </summary>
        protected string sizeToText;
        protected float textWidth, textHeight;
        protected PixFont font;
        protected float fontScale;
        private string textToWrap;
        /// <summary>
        /// SetWrappedText sets this, and while it is set the next DrawContents wraps against the
        /// content width.
        /// </summary>
        private bool needWrap;
        /// <summary>
        /// The width used for the last wrap, compared with the content width to detect a resize.
        /// </summary>
        private float wrappedWidth;

        public string Text
        {
            get => text.ToString();
            set
            {
                text.Clear();
                text.Append(value);
                // StringBuilder.Append(null) adds nothing, so a null Text becomes empty.
                if (sizeToText == null)
                    CalculateTextSize();
            }
        }

        /// <summary>
        /// Editing through this builder, or replacing it, does not remeasure; CalculateTextSize has
        /// to run afterwards.
        /// </summary>
        public StringBuilder StringBuilder
        {
            get => text;
            set => text = value;
        }

        public string SizeToText
        {
            get => sizeToText;
            set
            {
                this.sizeToText = value;
                if (value == null)
                    CalculateTextSize();
                else
                    Font.MeasureString(new StringBuilder(SizeToText), FontScale, out textWidth, out textHeight);
            }
        }

        public PixColor TextColor { get; set; }

        public PixFont Font
        {
            get => font;
            set
            {
                font = value;
                CalculateTextSize();
            }
        }

        public float FontScale
        {
            get => fontScale;
            set
            {
                fontScale = value;
                CalculateTextSize();
            }
        }

        public TextBlock()
        {
            // This must exist before Font and FontScale are assigned, because their setters
            // measure this text.
            text = new StringBuilder();
            TextColor = PixUI.DefaultTextColor;
            Font = PixGame.Instance.DefaultFont;
            FontScale = PixUI.DefaultScale;
        }

        public TextBlock(string text) : this()
        {
            Text = text;
            CalculateTextSize();
        }

        public void SetWrappedText(string text)
        {
            this.textToWrap = text;
            needWrap = true;
            // Zeroing the size makes the block measure as empty until the deferred wrap in
            // DrawContents runs.
            textWidth = 0;
            textHeight = 0;
        }

        public void SetWrappedText(string text, float wrapWidth)
        {
            this.textToWrap = text;
            needWrap = true;
            textWidth = 0;
            textHeight = 0;
            WrapText(wrapWidth);
        }

        private void WrapText()
        {
            WrapText(this.ContentLayout.Width);
        }

        private void WrapText(float wrapWidth)
        {
            wrappedWidth = wrapWidth;

            if (string.IsNullOrEmpty(textToWrap))
            {
                Text = null;
                return;
            }

            float currentWidth, currentHeight;
            var line = new StringBuilder();
            var wordWrapped = new StringBuilder();
            int textIndex = 0;
            // Zero also means no break point, so a space at the very start of a line is never used
            // as one.
            int lastSpace = 0;
            do
            {
                char curChar = textToWrap[textIndex];
                if (curChar == '\n')
                {
                    // line feed!
                    wordWrapped.Append(line.ToString());
                    wordWrapped.Append('\n');
                    line.Clear();
                    lastSpace = 0;
                }
                else
                {
                    if (curChar == ' ')
                    {
                        // store this index in case we overflow
                        lastSpace = line.Length;
                    }
                    line.Append(textToWrap[textIndex]);
                    Font.MeasureString(line, FontScale, out currentWidth, out currentHeight);
                    // Greedy wrapping: each character is appended and the whole line measured
                    // again until it overflows.
                    if (currentWidth > wrapWidth)
                    {
                        // break into two lines
                        string curLine = line.ToString();
                        // Example with no space: "abcd" overflows at d, so "abc" is emitted,
                        // lastSpace becomes 2 and "d" carries over to the next line.
                        if (lastSpace == 0)
                        {
                            // didn't find space, break right at last char
                            lastSpace = line.Length - 1;
                            wordWrapped.Append(curLine.Substring(0, lastSpace));
                            lastSpace--;
                        }
                        else
                        {
                            // With a space, the space itself is dropped: "ab cd" overflowing at d
                            // emits "ab" and carries "cd".
                            wordWrapped.Append(curLine.Substring(0, lastSpace));
                        }
                        wordWrapped.Append('\n');
                        line.Clear();
                        if (curLine.Length > lastSpace + 1)
                            line.Append(curLine.Substring(lastSpace + 1, curLine.Length - (lastSpace + 1)));
                        lastSpace = 0;
                    }
                }

                textIndex++;
            }
            while (textIndex < textToWrap.Length);
            // add remaining
            wordWrapped.Append(line.ToString());
            Text = wordWrapped.ToString();
            needWrap = false;

            // The wrapped text changes this element's size, so the interface is told to lay out
            // again.
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        public override void UpdateContentLayout()
        {
            base.UpdateContentLayout();
            if (!string.IsNullOrEmpty(textToWrap))
            {
                // A width change queues a new wrap for the next draw rather than wrapping here.
                if (wrappedWidth != contentLayout.Width)
                    SetWrappedText(textToWrap);
            }
        }

        protected override void DrawContents()
        {
            if (needWrap)
            {
                WrapText();
            }

            float depth = 0.5f;
            // The drawn alpha is the layout's inherited alpha times this element's own.
            font.DrawString(text, PixGame.Instance.UIGraphicsContext, ContentLayout.Offset.X, ContentLayout.Offset.Y, depth, TextColor.MultiplyAlpha(ContentLayout.Alpha * Alpha), FontScale);
        }

        protected override void GetContentSize(out float width, out float height)
        {
            width = textWidth;
            height = textHeight;
        }

        public void CalculateTextSize()
        {
            // While SizeToText is set, the cached size from that sample is kept.
            if (SizeToText != null)
                return;

            font.MeasureString(text, FontScale, out textWidth, out textHeight);
        }
    }
}
