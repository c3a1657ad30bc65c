using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A 2D view at Position, magnified by Zoom. Transform maps world to screen and is worked out
    /// again on each Update.
    /// </summary>
    public class Camera2D
    {
        public Camera2D()
        {
            Zoom = 1f;
            Transform = Matrix.Identity;
        }

        public Vector2 Position { get; set; }
        public float Zoom { get; set; }
        public Matrix Transform { get; private set; }

        public void Update(float secondsElapsed)
        {
            Transform = Matrix.CreateTranslation(-Position.X, -Position.Y, 0) * Matrix.CreateScale(Zoom, Zoom, 1);
        }
    }
}
