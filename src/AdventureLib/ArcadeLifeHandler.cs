/*
 * Shows a lives counter, either as one image per life or as an optional icon next to "xN" text.
 * GetUIElement must be called before SetLives or SetVisibility, because it creates the stack they
 * change. ShowImagePerLife and ImageName must be set before GetUIElement, since it uses them to
 * decide which children to build. Every change flags the user interface for a new layout.
 */
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class ArcadeLifeHandler
    {
        private HorizontalStack lifeStack;
        private ArcadeTextBlock lifeText;

        public string ImageName { get; set; } = null;
        public bool ShowImagePerLife { get; set; } = false;
        public int LivesRemaining { get; private set; } = 0;
        public EHorizontalAlignment HorizontalAlignment { get; set; }
        public EVerticalAlignment VerticalAlignment { get; set; }

        public void SetLives(int numLives)
        {
            LivesRemaining = numLives;
            if (ShowImagePerLife)
            {
                // The icons are rebuilt from scratch each time, so zero or a negative count leaves
                // the stack empty.
                lifeStack.Children.Clear();
                for (int i = 0; i < numLives; i++)
                {
                    lifeStack.Children.Add(new ImageElement(ImageName) { VerticalAlignment = EVerticalAlignment.Center });
                }
            }
            else
            {
                lifeText.Text = "x" + LivesRemaining.ToString();
            }
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        public void DecrementLives()
        {
            // There is no lower bound: at zero lives this gives -1, which text mode shows as
            // "x-1".
            SetLives(LivesRemaining - 1);
        }

        public void SetVisibility(bool visible)
        {
            lifeStack.Visible = visible;
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        public UIElement GetUIElement()
        {
            // The stack starts hidden, so SetVisibility(true) is needed before it shows.
            lifeStack = new HorizontalStack() { HorizontalAlignment = HorizontalAlignment, VerticalAlignment = VerticalAlignment, Visible = false };

            if (!ShowImagePerLife)
            {
                if (ImageName != null)
                {
                    lifeStack.Children.Add(new ImageElement(ImageName) { VerticalAlignment = EVerticalAlignment.Center });
                }
                lifeText = new ArcadeTextBlock() { VerticalAlignment = EVerticalAlignment.Center, SizeToText="x0" };
                lifeStack.Children.Add(lifeText);
            }

            return lifeStack;
        }
    }
}
