/*
 * Implements the engine's 2D drawing calls on a MonoGame SpriteBatch supplied by the caller, which
 * must have begun it before drawing. A PixImage is a region of a larger texture starting at
 * XOffset and YOffset. Every overload adds those offsets to turn image-relative rectangles into
 * texture coordinates. Depth is passed as the sprite's layer depth, and color is converted to the
 * native color type. Overloads without a rotation argument draw unrotated from the top-left
 * origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace PixelEngine
{
    public class MonoGame2DGraphicsContext : Pix2DGraphicsContext
    {
        private SpriteBatch spriteBatch;

        public MonoGame2DGraphicsContext(SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch;
        }

        /// <summary>
        /// The whole-image overloads use the image's own region as the source rectangle.
        /// </summary>
        public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), 0f, Vector2.Zero, 1f, SpriteEffects.None, depth);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), 0f, Vector2.Zero, scale, SpriteEffects.None, depth);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), 0f, Vector2.Zero, scale, spriteEffects, depth);
        }

        /// <summary>
        /// Stretches srcRect, taken relative to the image's top-left, into destRect. For example,
        /// srcRect (2,0,8,8) on an image at texture offset (32,16) reads the texture from (34,16).
        /// </summary>
        public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
        {
            spriteBatch.Draw(image.Texture, destRect, new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0f, Vector2.Zero, SpriteEffects.None, depth);
        }

        public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(image.Texture, destRect, new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0f, Vector2.Zero, spriteEffects, depth);
        }

        /// <summary>
        /// This overload places the sub-rectangle at (x, y) at its natural size.
        /// </summary>
        public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0f, Vector2.Zero, 1f, SpriteEffects.None, depth);
        }
        private int mod(int x, int m)
        {
            return (x % m + m) % m;
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0f, Vector2.Zero, scale, SpriteEffects.None, depth);
        }

        public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0f, Vector2.Zero, scale, spriteEffects, depth);
        }

        /// <summary>
        /// Rotation is measured from the vertical: the sprite turns by pi/2 minus rotation, so
        /// rotation pi/2 draws unrotated and 0 gives a quarter turn clockwise. The origin, in
        /// source pixels, is the point placed at (x, y).
        /// </summary>
        public void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float rotation, Vector2 origin, float scale)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), (float)(Math.PI / 2) - rotation, origin, scale, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Same rotation rule as above, applied to the whole image.
        /// </summary>
        public void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float rotation, Vector2 origin, float scale)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), (float)(Math.PI / 2) - rotation, origin, scale, SpriteEffects.None, depth);
        }
    }
}
