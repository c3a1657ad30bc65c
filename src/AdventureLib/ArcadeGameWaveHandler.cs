/*
 * Drives a sequence of waves. StartWave takes the next wave from the overridable GetNextWave,
 * numbers it, takes the enumerator of its Run and then calls Start. Update, called each frame,
 * updates the wave and advances that enumerator by one step, and returns false once Run finishes.
 * StartWave, ResetWave and StopWave all need a current wave.
 */
using System.Collections.Generic;

namespace AdventureLib
{
    public class ArcadeGameWaveHandler
    {
        private System.Collections.IEnumerator waveEnumerator;
        public ArcadeGameWave CurrentWave { get; private set; } = null;
        public int CurrentWaveNumber { get; private set; } = 0;

        public virtual void Initialize()
        {
            CurrentWave = null;
            waveEnumerator = null;
            CurrentWaveNumber = 0;
        }

        public void StartWave()
        {
            // Subclasses must override GetNextWave, because the base returns null and the
            // following line dereferences the result.
            CurrentWave = GetNextWave();
            CurrentWave.WaveNumber = CurrentWaveNumber;
            // An iterator body does not run until the first MoveNext, so Start, which clears
            // Abort, still runs before any of Run's code.
            waveEnumerator = CurrentWave.Run().GetEnumerator();
            CurrentWave.Start();
            // The wave keeps the number from before this increment, so the first wave is numbered
            // 0.
            CurrentWaveNumber++;
        }
        
        protected virtual ArcadeGameWave GetNextWave()
        {
            return null;
        }

        public virtual void ResetWave()
        {
            CurrentWave.Reset();
            waveEnumerator = CurrentWave.Run().GetEnumerator();
        }

        public virtual void StopWave()
        {
            CurrentWave.Stop();
        }

        public bool Update(float secondsElapsed)
        {
            if (waveEnumerator != null)
            {
                CurrentWave.Update(secondsElapsed);
                // Returns false exactly once per run. After that the enumerator is null, and
                // Update returns true without touching the wave until StartWave or ResetWave sets
                // a new one.
                if (!waveEnumerator.MoveNext())
                {
                    waveEnumerator = null;
                    return false;
                }
            }
            return true;
        }
    }
}
