/*
 * Runs pooled sprite particles that all draw from one sprite sheet. Emit takes a particle from the
 * pool, fills it in, lets its PixParticleType initialise it and queues it. Update first moves the
 * queue into the active set, then updates each registered type and each active particle, and
 * returns expired particles to the pool. Draw picks each particle's frame from the sheet and draws
 * it through the UI graphics context, with its colour faded by its alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
namespace PixelEngine
{
    public class PixParticleSystem : PixObject
    {
        protected PixImage particleImage;
        private int spriteWidth;
        private int spriteHeight;
        private ObjectPool<PixParticle> particlePool;
        /// <summary>
        /// Reused for every particle in Draw; only X and Y change per particle, and the size stays
        /// one sprite.
        /// </summary>
        private Rectangle spriteSubRectangle;

        private Dictionary<string, PixParticleType> particleTypes = new Dictionary<string, PixParticleType>();
        protected HashSet<PixParticle> activeParticles = new HashSet<PixParticle>();
        /// <summary>
        /// Additions and removals are collected in these lists because the active HashSet cannot be
        /// changed while Update is enumerating it.
        /// </summary>
        private List<PixParticle> toRemove = new List<PixParticle>();
        private List<PixParticle> toAdd = new List<PixParticle>();

        public HashSet<PixParticle> ActiveParticles { get { return activeParticles; } }

        public PixParticleSystem(PixImage spriteSheetImage, int spriteWidth, int spriteHeight, int initialSize) : base()
        {
            particleImage = spriteSheetImage;
            this.spriteWidth = spriteWidth;
            this.spriteHeight = spriteHeight;
            spriteSubRectangle.Width = spriteWidth;
            spriteSubRectangle.Height = spriteHeight;

            particlePool = new ObjectPool<PixParticle>(initialSize);
        }

        public void AddParticleType(string name, PixParticleType particleType)
        {
            // Links the type back to this system. A type added under an existing name replaces the
            // old one.
            particleType.ParticleSystem = this;
            particleTypes[name] = particleType;
        }

        public PixParticleType GetParticleType(string name)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown name, and the
            // string overloads of Emit do the same.
            return particleTypes[name];
        }

        public void RemoveParticleType(string name)
        {
            particleTypes.Remove(name);
        }

        public PixParticle Emit(string particleType, float x, float y, float depth)
        {
            return Emit(particleType, x, y, 0, 0, depth, PixColor.White);
        }

        public PixParticle Emit(string particleType, float x, float y, float depth, PixColor color)
        {
            return Emit(particleType, x, y, 0, 0, depth, color);
        }

        public PixParticle Emit(string particleType, float x, float y, float dx, float dy, float depth, PixColor color)
        {
            return Emit(particleTypes[particleType], x, y, dx, dy, depth, color);
        }

        public PixParticle Emit(PixParticleType particleType, float x, float y, float dx, float dy, float depth, PixColor color)
        {
            PixParticle particle = particlePool.ObtainObject();
            particle.Type = particleType;
            particle.X = x;
            particle.Y = y;
            particle.DX = dx;
            particle.DY = dy;
            particle.Depth = depth;
            particle.Color = color;

            particle.Type.InitParticle(particle);

            // The particle joins activeParticles at the start of the next Update. Emitting from
            // inside a type's Update or UpdateParticle therefore does not change the set being
            // iterated.
            toAdd.Add(particle);

            return particle;
        }

        public void Clear()
        {
            // Only active particles are released here; particles still queued in toAdd join at the
            // next Update.
            foreach (PixParticle particle in activeParticles)
            {
                particlePool.ReleaseObject(particle);
            }
            activeParticles.Clear();
        }

        public override void Update(float secondsElapsed)
        {
            if (toAdd.Count > 0)
            {
                foreach (PixParticle particle in toAdd)
                {
                    activeParticles.Add(particle);
                }
                toAdd.Clear();
            }

            foreach (PixParticleType particleType in particleTypes.Values)
            {
                particleType.Update(secondsElapsed);
            }

            foreach (PixParticle particle in activeParticles)
            {
                if (!particle.Update(secondsElapsed))
                {
                    toRemove.Add(particle);
                }
            }

            if (toRemove.Count > 0)
            {
                activeParticles.ExceptWith(toRemove);

                foreach (PixParticle particle in toRemove)
                {
                    particlePool.ReleaseObject(particle);
                }
                toRemove.Clear();
            }
        }

        public override void Draw()
        {
            foreach (PixParticle p in activeParticles)
            {
                // The frame number is treated as an index into one long strip, which is then
                // wrapped into rows of the sheet. With a 64-pixel-wide image, spriteWidth 16 and
                // frame number 5, the offset 80 gives X 16 and Y one spriteHeight down.
                int stripOffset = p.Type.Frames == null ? 0 : p.Type.Frames[p.CurrentFrame] * spriteWidth;
                spriteSubRectangle.X = stripOffset % particleImage.Width;
                spriteSubRectangle.Y = (stripOffset / particleImage.Width) * spriteHeight;

                PixColor renderColor = p.Color;
                // Scales the colour's alpha byte; for example, A 255 with Alpha 0.5 gives 127.
                renderColor.A = (byte)(renderColor.A * p.Alpha);

                PixGame.Instance.UIGraphicsContext.DrawImage(particleImage, p.X, p.Y, p.Depth, ref spriteSubRectangle, renderColor);
            }
        }
    }
}
