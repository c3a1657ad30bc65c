/*
 * Base for one wave of an arcade game. Subclasses write Run as an iterator that a handler advances
 * once per frame, and override Start, Stop, Update and Reset as hooks. Wait yields for a span of
 * game seconds.
 */
using System.Collections.Generic;

namespace AdventureLib
{
    public class ArcadeGameWave
    {
        public bool Abort { get; set; }
        public int WaveNumber { get; set; }

        public virtual void Start()
        {
            Abort = false;
        }

        public virtual void Stop()
        {

        }

        public virtual void Update(float secondsElapsed)
        {

        }

        public virtual System.Collections.IEnumerable Run()
        {
            yield return null;
        }

        public virtual void Reset()
        {

        }

        public System.Collections.IEnumerable Wait(float seconds)
        {
            // Adds the frame's elapsed seconds and yields once per step, so a Run iterator that
            // loops over Wait(2) pauses for about two seconds; zero or a negative duration yields
            // nothing.
            for (float secondsSoFar = 0; secondsSoFar < seconds; secondsSoFar += PixelEngine.PixGame.Instance.SecondsElapsed)
            {
                yield return null;
            }
        }
    }
}
