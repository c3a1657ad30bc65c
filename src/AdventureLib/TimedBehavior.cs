/*
 * Behavior with a randomized lifetime. Subclasses call StartTimer to pick a duration of
 * TimeLengthBase plus a random share of TimeLengthRandom; Update counts it down and CheckTimer
 * reports whether time remains.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public class TimedBehavior : ActorBehavior
    {
        public bool DoTimer { get; set; }
        public float TimeLengthBase { get; set; }
        public float TimeLengthRandom { get; set; }

        private float timeLengthSeconds;
        public TimedBehavior()
        {
            TimeLengthBase = 30;
            TimeLengthRandom = 60;
            DoTimer = true;
        }

        protected void StartTimer()
        {
            timeLengthSeconds = TimeLengthBase + PixGame.Random.Next() * TimeLengthRandom;
        }

        protected bool CheckTimer()
        {
            if (!DoTimer)
                return true;

            // The duration is zero until StartTimer runs, so the timer reads as expired before
            // then.
            return timeLengthSeconds > 0;
        }

        public override void Update(float secondsElapsed)
        {
            if (DoTimer)
                timeLengthSeconds -= secondsElapsed;

            base.Update(secondsElapsed);
        }
    }
}
