using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// One of a nine-patch's pieces: where it comes from in the image and where it is drawn.
    /// </summary>
    public class NinePatchRectangle
    {
        public Rectangle Source;
        public Rectangle Destination;
    }
}
