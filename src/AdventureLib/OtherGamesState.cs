/*
 * A pushed UI state that shows a list of games inside a stretched popup outline. Start rescales
 * the display to fit, and the back button plays a sound and pops the state.
 */
using System.Collections.Generic;
using PixelEngine;

namespace AdventureLib
{
    public class OtherGamesState : UIGameState
    {
        private OtherGamesDisplay gameDisplay;

        public OtherGamesState(List<GameDisplay> games)
        {
            var popupOutlinePatch = new NinePatch(PixGame.Instance.GetImage("PopupOutlineNinePatch"))
                {HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch};
            Element = popupOutlinePatch;
            gameDisplay = new OtherGamesDisplay(games);
            popupOutlinePatch.Child = gameDisplay;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Pressed input is cleared before popping, so the same back press is not read again by
            // the state underneath.
            if (PixGame.InputManager.WasClicked("MenuBack"))
            {
                PixGame.Instance.PlaySound("MenuBack");
                PixGame.InputManager.ClearPressed();
                PixGame.Instance.PopGameState();
                return;
            }
        }

        public override void Start()
        {
            base.Start();
            gameDisplay.UpdateScale();
        }

        public override void Stop()
        {
            base.Stop();
            PixGame.InputManager.ClearPressed();
        }
    }
}
