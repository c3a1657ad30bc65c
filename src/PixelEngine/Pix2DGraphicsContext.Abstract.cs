using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    /// <summary>
    /// The three draw calls that every other overload of the context comes down to; a renderer
    /// such as MonoGame2DGraphicsContext implements them.
    /// </summary>
    public abstract partial class Pix2DGraphicsContext
    {
        public abstract void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects);

        public abstract void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects);

        public abstract void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color, SpriteEffects spriteEffects);
    }
}
