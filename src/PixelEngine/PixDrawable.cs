using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    /// <summary>
    /// A scene object drawn from an image at its position, tinted by Color and scaled by Scale.
    /// Its size follows the image times the scale. Depth runs from 0 in front to 1 at the back.
    /// </summary>
    public class PixDrawable : Pix2DCollidableObject
    {
        private PixImage image;
        private float scale = 1f;
        protected Pix2DGraphicsContext graphicsContext;

        public PixDrawable()
        {
            Color = PixColor.White;
            Visible = true;
        }

        public PixImage Image
        {
            get { return image; }
            set
            {
                image = value;
                UpdateSize();
            }
        }

        public float Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                UpdateSize();
            }
        }

        public PixColor Color { get; set; }
        public virtual float Depth { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Draws at the position on screen rather than in the world, so the camera doesn't move it.
        /// </summary>
        public bool DrawAbsolute { get; set; }

        /// <summary>
        /// The part of the image to draw; empty draws the whole image.
        /// </summary>
        public Rectangle SrcRectangle { get; set; }

        public new PixScene2D Scene
        {
            get { return base.Scene as PixScene2D; }
        }

        public override void SetScene(PixScene scene)
        {
            base.SetScene(scene);
            graphicsContext = Scene?.GraphicsContext;
        }

        /// <summary>
        /// Where the object is drawn in the scene: its position, moved along with the camera when
        /// DrawAbsolute.
        /// </summary>
        protected float DrawX
        {
            get { return DrawAbsolute ? X + Scene.CameraX : X; }
        }

        protected float DrawY
        {
            get { return DrawAbsolute ? Y + Scene.CameraY : Y; }
        }

        protected virtual void UpdateSize()
        {
            if (image != null)
            {
                width = image.Width * scale;
                height = image.Height * scale;
            }
        }

        protected virtual void GetDrawSource(out Rectangle source, out SpriteEffects spriteEffects)
        {
            source = SrcRectangle.IsEmpty ? new Rectangle(0, 0, image.Width, image.Height) : SrcRectangle;
            spriteEffects = SpriteEffects.None;
        }

        public override void Draw()
        {
            if (!Visible || image == null)
            {
                return;
            }

            Rectangle source;
            SpriteEffects spriteEffects;
            GetDrawSource(out source, out spriteEffects);
            Scene.DrawImage(image, DrawX, DrawY, Depth, ref source, Color, scale, spriteEffects);
        }
    }
}
