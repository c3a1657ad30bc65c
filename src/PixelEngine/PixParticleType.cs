/*
 * Particle behaviours used by PixParticleSystem. The base type gives each new particle a
 * randomised lifetime. SimplePhysicsParticle adds a random launch velocity, gravity and bouncing
 * on a floor line. DriftParticle moves particles with a velocity that is re-randomised every step
 * until they reach a floor line. InitParticle runs once when a particle is emitted, and
 * UpdateParticle runs on every system update; returning false from UpdateParticle removes the
 * particle.
 */
using System;
using Microsoft.Xna.Framework;
namespace PixelEngine
{
    public class PixParticleType
    {
        private float duration;
        private float durationRand;
        /// <summary>
        /// Frame numbers into the system's sprite sheet, spread evenly over the particle's
        /// lifetime. When this is null, Draw uses strip offset 0.
        /// </summary>
        private int[] frames;
        private PixParticleSystem particleSystem;

        public PixParticleSystem ParticleSystem
        {
            get { return particleSystem; }
            // Set by PixParticleSystem.AddParticleType.
            internal set { particleSystem = value; }
        }

        public int[] Frames
        {
            get { return frames; }
            set { frames = value; }
        }

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float DurationRand
        {
            get { return durationRand; }
            set { durationRand = value; }
        }

        private bool fade = true;
        public bool Fade
        {
            get { return fade; }
            set { fade = value; }
        }

        public PixParticleType()
        {
        }

        public virtual void InitParticle(PixParticle particle)
        {
            // The lifetime is spread around duration by up to durationRand/2 each way, using a
            // value r from PixGame.Random. For example, duration 2 and durationRand 1 give 1.5 +
            // r, so r = 0.5 yields 2. A result of zero or less means the particle never expires by
            // age.
            particle.Duration = duration - (durationRand / 2) + (PixGame.Random.Next() * durationRand);
        }

        public virtual bool UpdateParticle(PixParticle particle, float secondsElapsed)
        {
            return true;
        }

        /// <summary>
        /// Called once per system update for each registered type, before any particle is updated.
        /// </summary>
        public virtual void Update(float secondsElapsed)
        {
        }
    }

    public class SimplePhysicsParticle : PixParticleType
    {
        float dx;
        float dy;
        float velocityRand;
        float gravity;
        /// <summary>
        /// With float.MaxValue as the floor, the bounce check never fires unless BaseY is set.
        /// </summary>
        float baseY = float.MaxValue;

        public float DX
        {
            get { return dx; }
            set { dx = value; }
        }

        public float DY
        {
            get { return dy; }
            set { dy = value; }
        }

        public float VelocityRand
        {
            get { return velocityRand; }
            set { velocityRand = value; }
        }

        public float Gravity
        {
            get { return gravity; }
            set { gravity = value; }
        }

        public float BaseY
        {
            get { return baseY; }
            set { baseY = value; }
        }

        public float YRestitution { get; set; }

        public float XRestitution { get; set; }

        public SimplePhysicsParticle()
        {
            YRestitution = 0.5f;
            XRestitution = 1.0f;
        }

        public override void InitParticle(PixParticle particle)
        {
            base.InitParticle(particle);

            // Adds to the velocity passed to Emit, spread by up to velocityRand/2 around dx and
            // dy.
            particle.DX += dx - (velocityRand / 2) + (PixGame.Random.Next() * velocityRand);
            particle.DY += dy - (velocityRand / 2) + (PixGame.Random.Next() * velocityRand);
        }

        public override bool UpdateParticle(PixParticle particle, float secondsElapsed)
        {
            // Velocity is updated before position, so gravity already affects this step's
            // movement.
            particle.DY += gravity * secondsElapsed;
            particle.X += particle.DX * secondsElapsed;
            particle.Y += particle.DY * secondsElapsed;

            // Check for bounce
            if (particle.Y > baseY) // Hit ground
            {
                particle.Y = baseY; // Set back to ground level
                // For example, DY 100 at impact becomes -50 with the default YRestitution 0.5,
                // while the default XRestitution 1 leaves DX unchanged.
                particle.DY = -particle.DY * YRestitution;
                particle.DX *= XRestitution;
            }

            // Always returns true, so these particles end only by age.
            return true;
        }
    }

    public class DriftParticle : PixParticleType
    {
        public DriftParticle()
        {
        }

        float driftDX;
        float driftDY;
        float driftDelta;
        float baseY = float.MaxValue;
        public float DriftDX
        {
            get { return driftDX; }
            set { driftDX = value; }
        }

        public float DriftDY
        {
            get { return driftDY; }
            set { driftDY = value; }
        }

        public float DriftDelta
        {
            get { return driftDelta; }
            set { driftDelta = value; }
        }

        public float BaseY
        {
            get { return baseY; }
            set { baseY = value; }
        }

        public override void InitParticle(PixParticle particle)
        {
            base.InitParticle(particle);
        }

        public override bool UpdateParticle(PixParticle particle, float secondsElapsed)
        {
            // Moves by the current velocity, then picks the velocity for the next step. The dx and
            // dy given to Emit therefore matter only for the first step.
            particle.X += particle.DX * secondsElapsed;
            particle.Y += particle.DY * secondsElapsed;

            if (particle.Y >= baseY)
            {
                particle.Y = baseY;
                // With zero velocity, Y stays on baseY, so the particle rests there from then on.
                particle.DX = particle.DY = 0;
            }
            else
            {
                // Each step draws a new velocity within driftDelta/2 of DriftDX and DriftDY.
                particle.DX = driftDX - driftDelta / 2 + driftDelta * PixGame.Random.Next();
                particle.DY = driftDY - driftDelta / 2 + driftDelta * PixGame.Random.Next();
            }

            return true;
        }
    }
}
