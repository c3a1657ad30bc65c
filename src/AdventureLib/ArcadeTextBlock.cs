/*
 * A text block preset to the Bitfont font at the arcade pixel scale, with a second constructor
 * that also sets the text.
 */
using PixelEngine;

namespace AdventureLib
{
    public class ArcadeTextBlock : TextBlock
    {
        public ArcadeTextBlock()
        {
            Font = PixGame.Instance.GetFont("Bitfont");
            FontScale = ArcadeGameState.ArcadePixelScale;
        }

        public ArcadeTextBlock(string text) : this()
        {
            Text = text;
        }
    }
}
