/*
 * The girl in the intro bus window. She is a Speaker with a sitting frame, a start-open frame and
 * a two-frame end-open sequence, drawn at twice the intro Scale. She can always speak.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class GirlOnBus : Speaker
    {
        public GirlOnBus()
        {
            Animation = new PixAnimation("GirlOnBus");
            Animation.AddSequence("Sit", new int[] { 0 }, 0, false);
            Animation.AddSequence("StartOpen", new int[] { 1 }, 0, false);
            Animation.AddSequence("EndOpen", new int[] { 2, 3 }, 0.6f, false);

            SpeechYOffset = 7 * IntroGameState.Scale;

            Scale = 2 * IntroGameState.Scale;

            SimpleDraw = true;
        }

        public override bool CanSpeak() => true;
    }
}
