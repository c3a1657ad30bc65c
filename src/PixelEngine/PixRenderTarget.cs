using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    /// <summary>
    /// Used as the destination for render calls, like those used by PixImage
    /// </summary>
    public class PixRenderTarget : PixImage
    {
        /// <summary>
        /// Creates a new render target
        /// </summary>
        /// <param name="width">The width of the render area</param>
        /// <param name="height">The height of the render area</param>
        public PixRenderTarget(int width, int height)
        {

        }


    }
}
