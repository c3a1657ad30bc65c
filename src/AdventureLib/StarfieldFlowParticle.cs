/*
 * A particle type for a drifting starfield. Create emits a given number of stars at random points
 * in a rectangle, all with one shared velocity and with colours from a weighted bucket.
 * UpdateParticle moves each star and, when it leaves the rectangle, wraps it to the opposite side
 * at a new random point along that side. Stars twinkle with an alpha taken from the sine of their
 * elapsed time, which InitParticle staggers at random.
 */
using System;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class StarfieldFlowParticle : PixParticleType
    {
        public Rectangle EmitRectangle { get; set; }

        public override void InitParticle(PixParticle particle)
        {
            base.InitParticle(particle);
            particle.Elapsed = PixGame.Random.Next() * 5f;
        }

        public void Create(int numStars, RandomBucket<PixColor> colors, Rectangle emitRectangle, float dx, float dy, float depth)
        {
            // Stored on the type and shared by every particle of it, so calling Create again
            // changes the wrap area for stars already emitted.
            EmitRectangle = emitRectangle;
            for (int i = 0; i < numStars; i++)
            {
                ParticleSystem.Emit(this, emitRectangle.X + PixGame.Random.Next(emitRectangle.Width), emitRectangle.Y + PixGame.Random.Next(emitRectangle.Height), dx, dy, depth, colors.Choose());
            }
        }

        public override bool UpdateParticle(PixParticle particle, float secondsElapsed)
        {
            particle.X += particle.DX * secondsElapsed;
            particle.Y += particle.DY * secondsElapsed;

            if (particle.Y > EmitRectangle.Bottom)
            {
                // Subtracting the height plus one pixel cell puts a star that has just passed the
                // bottom just above the top edge.
                particle.Y -= EmitRectangle.Height + PixGame.PixelScale;
                particle.X = EmitRectangle.X + PixGame.Random.Next(EmitRectangle.Width);
            }
            else if (particle.Y < EmitRectangle.Y - PixGame.PixelScale)
            {
                particle.Y += EmitRectangle.Height + PixGame.PixelScale;
                particle.X = EmitRectangle.X + PixGame.Random.Next(EmitRectangle.Width);
            }

            if (particle.X > EmitRectangle.Right)
            {
                particle.X -= EmitRectangle.Width + PixGame.PixelScale;
                particle.Y = EmitRectangle.Y + PixGame.Random.Next(EmitRectangle.Height);
            }
            else if (particle.X < EmitRectangle.X - PixGame.PixelScale)
            {
                particle.X += EmitRectangle.Width + PixGame.PixelScale;
                particle.Y = EmitRectangle.Y + PixGame.Random.Next(EmitRectangle.Height);
            }

            // Alpha stays between 0.25 and 0.95.
            particle.Alpha = 0.25f + ((float)Math.Abs(Math.Sin(particle.Elapsed))) * 0.7f;

            return true;
        }
    }
}
