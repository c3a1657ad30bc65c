/*
 * Holds one particle's motion, colour, lifetime and animation state. Update lets the particle's
 * type move it first, then advances its age, fade and frame, and returns false once the particle
 * should be removed.
 */
using System;
using Microsoft.Xna.Framework;
namespace PixelEngine
{
    public class PixParticle : IInitializable
    {
        public float X;
        public float Y;
        public float DX;
        public float DY;
        public float Depth;
        public PixColor Color;
        public PixParticleType Type;
        public float Duration;
        public float Elapsed;
        public float Alpha;

        private int currentFrame;
        public int CurrentFrame
        {
            get { return currentFrame; }
        }

        public PixParticle()
        {
        }

        /// <summary>
        /// Resets only the age, frame and alpha. Position, velocity, colour, type and Duration are
        /// left for the emitter to set.
        /// </summary>
        public void Initialize()
        {
            Elapsed = 0.0f;
            currentFrame = 0;
            Alpha = 1.0f;
        }

        public bool Update(float secondsElapsed)
        {
            // The type can end the particle early by returning false, in which case Elapsed is not
            // advanced.
            if (!Type.UpdateParticle(this, secondsElapsed))
                return false;

            Elapsed += secondsElapsed;

            if (Duration > 0 && Elapsed >= Duration)
                return false;

            if (Type.Duration > 0)
                Alpha = Math.Max(1 - (Elapsed / Duration), 0);

            // A particle that never expires keeps its first frame.
            if (Type.Frames != null && Duration > 0)
            {
                // Elapsed is below Duration at this point, so Elapsed/Duration is below 1. For
                // example, Duration 2, Elapsed 1.5 and 4 frames give floor(3) = 3.
                currentFrame = (int)Math.Floor(Elapsed / Duration * Type.Frames.Length);
            }

            return true;
        }
    }
}
