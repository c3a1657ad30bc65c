namespace PixelEngine
{ 
    /// <summary>
    /// A PixImage that doesn't have a texture or hardware controlled data array, but offers similar functionality with color data
    /// </summary>
    public class PixDummyImage : PixImage
    {
        /// <summary>
        /// With no texture, the full width is just Width. This is what lets the pixel indexing work
        /// without a GPU texture.
        /// </summary>
        public override int ActualWidth
        {
            get
            {
                return Width;
            }
        }

        public override int ActualHeight
        {
            get
            {
                return Height;
            }
        }

        /// <summary>
        /// Creates a pixel image from raw color data
        /// </summary>
        /// <param name="data">the array of color data</param>
        /// <param name="width">the width of the image</param>
        /// <param name="height">the height of the image</param>
        public static PixDummyImage FromColorDataNoTexture(PixColor[] data, int width, int height)
        {
            // The array is kept by reference, not copied, and it must hold width * height pixels.
            return new PixDummyImage()
            {
                Width = width,
                Height = height,
                data = data
            };
        }

        /// <summary>
        /// Create a dummy image
        /// </summary>
        public PixDummyImage()
        {
        }


        /// <summary>
        /// Constructs a new pixel image with a data pixel color array
        /// </summary>
        /// <param name="width">The width of the image</param>
        /// <param name="height">The height of the image</param>
        public PixDummyImage(int width, int height)
            : this(width, height, true)
        {

        }

        /// <summary>
        /// Constructs a new pixel image, with a pixel color array when cacheData is set
        /// </summary>
        /// <param name="width">The width of the image</param>
        /// <param name="height">The height of the image</param>
        /// <param name="cacheData">should the color data be cached for quick pixel access later?</param>
        public PixDummyImage(int width, int height, bool cacheData)
        {
            // Calling a texture or GPU method such as UpdateImageData on a dummy fails, since
            // there is no texture.
            Width = width;
            Height = height;

            if (cacheData == true)
            {
                data = new PixColor[width * height];
            }
        }
    }
}
