using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// Particles drawn as solid squares of one art pixel (pixelSize screen pixels), on the same
    /// grid as the pixel art, so they need no image.
    /// </summary>
    public class PixelParticleSystem : PixParticleSystem
    {
        private readonly int pixelSize;

        public PixelParticleSystem(int pixelSize, int initialSize) : base(null, pixelSize, pixelSize, initialSize)
        {
            this.pixelSize = pixelSize;
        }

        public override void Draw()
        {
            var scene = (PixScene2D)Scene;
            foreach (PixParticle p in activeParticles)
            {
                var rect = new Rectangle((int)System.Math.Floor(p.X / pixelSize) * pixelSize, (int)System.Math.Floor(p.Y / pixelSize) * pixelSize, pixelSize, pixelSize);
                scene.DrawRectangle(ref rect, p.Depth, p.Color.MultiplyAlpha(p.Alpha));
            }
        }
    }
}
