using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    /// <summary>
    /// A drawable that moves by its velocity, falls by its gravity and can be animated: with an
    /// Animation it draws the current frame, and its size is one frame times the scale.
    /// </summary>
    public class PixEntity : PixDrawable
    {
        private PixAnimation animation;

        public PixAnimation Animation
        {
            get { return animation; }
            set
            {
                animation = value;
                Image = value?.SpriteSheetImage;
            }
        }

        /// <summary>
        /// Added to DY every second.
        /// </summary>
        public float Gravity { get; set; }

        /// <summary>
        /// How fast the entity moves, in pixels per second, whatever the direction.
        /// </summary>
        public float Speed
        {
            get { return (float)Math.Sqrt(DX * DX + DY * DY); }
        }

        protected override void UpdateSize()
        {
            if (animation == null)
            {
                base.UpdateSize();
                return;
            }

            width = animation.FrameWidth * Scale;
            height = animation.FrameHeight * Scale;
        }

        protected override void GetDrawSource(out Rectangle source, out SpriteEffects spriteEffects)
        {
            if (animation == null)
            {
                base.GetDrawSource(out source, out spriteEffects);
                return;
            }

            source = PixAnimation.GetFrameRectangle(Image, animation.FrameWidth, animation.FrameHeight, animation.CurrentSpriteIndex);
            spriteEffects = animation.CurrentSequence != null && animation.CurrentSequence.MirrorX ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
        }

        public override void Update(float secondsElapsed)
        {
            DY += Gravity * secondsElapsed;
            X += DX * secondsElapsed;
            Y += DY * secondsElapsed;

            animation?.Update(secondsElapsed);
        }
    }
}
