/*
 * Draws black bars over the parts of the screen that lie outside a chosen visible rectangle.
 * SetVisibleArea works out up to four bars and flags which ones exist, and DrawContents fills each
 * flagged bar in black. Until SetVisibleArea is called, every flag is false and no bar is drawn.
 */
using AdventureLib;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace Alone
{
    public class LetterBox : UIElement
    {
        Rectangle visibleArea;
        bool haveLeft;
        Rectangle leftRectangle;
        bool haveRight;
        Rectangle rightRectangle;
        bool haveTop;
        Rectangle topRectangle;
        bool haveBottom;
        Rectangle bottomRectangle;

        public void SetVisibleArea(Rectangle visibleArea)
        {
            this.visibleArea = visibleArea;
            haveLeft = haveRight = haveTop = haveBottom = false;
            // A bar is kept only when its edge of the visible area lies on screen; an edge exactly
            // on the screen border gives a zero-size bar. Example: on an 800 by 480 screen with
            // visible area (100, 40, 600, 400), the left bar is 100 wide, the right bar starts at
            // 700 and is 100 wide, the top bar is 40 high, and the bottom bar starts at 440 and is
            // 40 high.
            if (visibleArea.X >= 0)
            {
                haveLeft = true;
                leftRectangle = new Rectangle(0, 0, visibleArea.X, PixGame.Instance.ScreenHeight);
            }
            if (visibleArea.Right <= PixGame.Instance.ScreenWidth)
            {
                haveRight = true;
                rightRectangle = new Rectangle(visibleArea.Right, 0, PixGame.Instance.ScreenWidth - visibleArea.Right, PixGame.Instance.ScreenHeight);
            }
            if (visibleArea.Top >= 0)
            {
                haveTop = true;
                topRectangle = new Rectangle(0, 0, PixGame.Instance.ScreenWidth, visibleArea.Top);
            }
            if (visibleArea.Bottom <= PixGame.Instance.ScreenHeight)
            {
                haveBottom = true;
                bottomRectangle = new Rectangle(0, visibleArea.Bottom, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight - visibleArea.Bottom);
            }
        }
        
        protected override void DrawContents()
        {
            // Each call redraws the bars from the rectangles saved by SetVisibleArea.
            if (haveLeft)
                PixGame.Instance.UIGraphicsContext.DrawRectangle(ref leftRectangle, 0, PixColor.Black);
            if (haveRight)
                PixGame.Instance.UIGraphicsContext.DrawRectangle(ref rightRectangle, 0, PixColor.Black);
            if (haveTop)
                PixGame.Instance.UIGraphicsContext.DrawRectangle(ref topRectangle, 0, PixColor.Black);
            if (haveBottom)
                PixGame.Instance.UIGraphicsContext.DrawRectangle(ref bottomRectangle, 0, PixColor.Black);
        }
    }
}
