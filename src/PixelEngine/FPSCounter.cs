/*
 * Measures frame rate over short windows. RegisterFrame is called once per frame with that frame's
 * duration, and once the accumulated time passes WindowSeconds it publishes the average rate and
 * the slowest frame's rate, then starts a new window. Both values read 0 until the first window
 * closes.
 */
namespace PixelEngine
{
    public class FPSCounter
    {
        private float windowSeconds = 0.25f;
        private float averageFPS;
        private float longestFPS;

        private int framesInWindow = 0;
        private float secondsElapsedInWindow = 0;
        private float longestSoFar = 0;

        public float WindowSeconds
        {
            get { return windowSeconds; }
            set { windowSeconds = value; }
        }

        public float AverageFPS
        {
            get
            {
                return averageFPS;
            }
        }

        public float LongestFPS
        {
            get
            {
                return longestFPS;
            }
        }

        public void RegisterFrame(float secondsElapsed)
        {
            if (secondsElapsed > longestSoFar)
            {
                longestSoFar = secondsElapsed;
            }

            this.framesInWindow += 1;
            this.secondsElapsedInWindow += secondsElapsed;
            if (this.secondsElapsedInWindow > this.windowSeconds)
            {
                // Example: with frames of 0.1 s and the default 0.25 s window, the window closes
                // after three frames (0.3 s), so avg is 0.1 and AverageFPS is 10.
                float avg = this.secondsElapsedInWindow / this.framesInWindow;
                this.averageFPS = (1.0f / avg);

                // This uses the slowest frame in the window, so LongestFPS is the lowest per-frame
                // rate seen.
                this.longestFPS = (1.0f / longestSoFar);

                this.framesInWindow = 0;
                this.secondsElapsedInWindow = 0;
                this.longestSoFar = 0;
            }
        }
    }
}
