using PixelEngine;

namespace Alone
{
    /// <summary>
    /// The studio logo at start-up, drawn at the game's pixel scale on black, before handing on to
    /// the next state. "Continue" skips it.
    /// </summary>
    public class BrarafenLogoState : SimpleLogoGameState
    {
        public BrarafenLogoState(string nextState, int pixelScale)
            : base(nextState, "BrarafenLogo", pixelScale, PixColor.Black, PixColor.Black, 1f, 2f, 1f, 0.5f)
        {
        }
    }
}
