/*
 * Animated passenger for the intro bus. It has six looping two-frame sequences, Kid0 to Kid5, each
 * with its own frame pair and timing so the kids move out of step. It is drawn at twice the intro
 * Scale.
 */
using PixelEngine;

namespace Alone
{
    public class KidOnBus : PixEntity
    {
        public KidOnBus()
        {
            Animation = new PixAnimation("KidsOnBus");
            Animation.AddSequence("Kid0", new int[] { 4, 5 }, 1.3f, true);
            Animation.AddSequence("Kid1", new int[] { 0, 1 }, 0.6f, true);
            Animation.AddSequence("Kid2", new int[] { 2, 3 }, 1.2f, true);
            Animation.AddSequence("Kid3", new int[] { 4, 5 }, 0.9f, true);
            Animation.AddSequence("Kid4", new int[] { 0, 1 }, 1.8f, true);
            Animation.AddSequence("Kid5", new int[] { 2, 5 }, 1.5f, true);

            Scale = 2 * IntroGameState.Scale;
        }
    }
}
