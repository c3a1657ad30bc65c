using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A 2D grid of values of type T that can be read and written pixel by pixel. Subclasses
    /// decide where the pixels are stored.
    /// </summary>
    public abstract class PixCanvas2D<T>
    {
        /// <summary>
        /// The value written by the two parameter SetPixel.
        /// </summary>
        protected T penColor;

        /// <summary>
        /// Width of the image in pixels.
        /// </summary>
        public abstract int ImageWidth { get; }

        /// <summary>
        /// Height of the image in pixels.
        /// </summary>
        public abstract int ImageHeight { get; }

        /// <summary>
        /// Rectangle which bounds the image; IsInBounds tests against it.
        /// </summary>
        public virtual Rectangle ImageRectangle
        {
            get { return new Rectangle(0, 0, ImageWidth, ImageHeight); }
        }

        /// <summary>
        /// Sets the pen color, used when the two parameter SetPixel is called.
        /// </summary>
        public virtual void SetPenColor(T color)
        {
            penColor = color;
        }

        /// <summary>
        /// Changes a pixel value to the specified color. Returns false when the pixel is outside
        /// the image.
        /// </summary>
        public abstract bool SetPixel(int x, int y, T color);

        /// <summary>
        /// Changes a pixel value to the pen color. Returns false when the pixel is outside the
        /// image.
        /// </summary>
        public virtual bool SetPixel(int x, int y)
        {
            return SetPixel(x, y, penColor);
        }

        /// <summary>
        /// Returns the value of the specified pixel.
        /// </summary>
        public abstract T GetPixel(int x, int y);

        /// <summary>
        /// Returns true if the coordinates lie inside ImageRectangle.
        /// </summary>
        protected bool IsInBounds(int x, int y)
        {
            return ImageRectangle.Contains(x, y);
        }
    }
}
