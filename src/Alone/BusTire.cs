/*
 * Looping two-frame wheel animation for the intro bus, drawn at the intro's Scale. Playback starts
 * once the tire is added to the game.
 */
using PixelEngine;

namespace Alone
{
    public class BusTire : PixEntity
    {
        public BusTire()
        {
            Animation = new PixAnimation("BusTire");
            Animation.AddSequence("Rotate", new int[] { 0, 1 }, 7, true);
            Scale = IntroGameState.Scale;
        }

        public override void AddedToGame()
        {
            base.AddedToGame();

            Animation.PlaySequence("Rotate");
        }
    }
}
