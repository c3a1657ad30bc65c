/*
 * Draws a solid colour rectangle through its scene, skipping it when hidden.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A solid rectangle of Color in a scene.
    /// </summary>
    public class PixRectangle : PixDrawable
    {
        public Rectangle DestRectangle { get; set; }

        public override void Draw()
        {
            if (!Visible)
            {
                return;
            }

            Rectangle rect = DestRectangle;
            // Adds the camera position to a copy, so an absolute rectangle moves with the camera
            // and DestRectangle stays unchanged.
            if (DrawAbsolute)
            {
                rect.X += (int)Scene.CameraX;
                rect.Y += (int)Scene.CameraY;
            }

            Scene.DrawRectangle(ref rect, Depth, Color);
        }
    }
}
