/*
 * A bordered touch button whose content is a centred ImageElement with default padding. Image,
 * colour, scale and paddings are read and written straight through to that element. The
 * constructors differ only in how the image is found: by name through the game's image lookup, or
 * passed in directly.
 */
namespace PixelEngine
{
    // Image button
    public class ImageTouchButton : BorderedTouchButton
    {
        /// <summary>
        /// These are read when each button is built, so changing them affects only buttons made
        /// afterwards.
        /// </summary>
        public static float DefaultImageHorizontalPadding = PixUI.DefaultScale*5f;
        public static float DefaultImageVerticalPadding = PixUI.DefaultScale*5f;

        protected ImageElement imageElement;

        public PixImage Image
        {
            get { return imageElement.Image; }
            set { imageElement.Image = value; }
        }

        public PixColor Color
        {
            get { return imageElement.Color; }
            set { imageElement.Color = value; }
        }

        public float Scale
        {
            get => imageElement.Scale;
            set => imageElement.Scale = value;
        }

        public float ImageHorizontalPadding { get => imageElement.HorizontalPadding; set => imageElement.HorizontalPadding = value; }
        public float ImageVerticalPadding { get => imageElement.VerticalPadding; set => imageElement.VerticalPadding = value; }

        public ImageTouchButton(string imageName)
            : this(null, imageName)
        {
        }

        public ImageTouchButton(string name, string imageName) : this(name, PixGame.Instance.GetImage(imageName))
        {
        }

        public ImageTouchButton(string name, PixImage image) : this(name, image, false)
        {
        }

        public ImageTouchButton(string name, PixImage image, bool useSimpleImages) : base(name, 
            new ImageElement()
            {
                Image = image,
                HorizontalPadding = DefaultImageHorizontalPadding,
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalPadding = DefaultImageVerticalPadding,
                VerticalAlignment = EVerticalAlignment.Center
            }, useSimpleImages)
        {
            // The base builds a different child tree in each mode, and these casts depend on it.
            // In simple-image mode it is a Dock with the image as its second child; otherwise it
            // is a NinePatch holding the image. Any other shape throws InvalidCastException here.
            if (useSimpleImages)
            {
                imageElement = (ImageElement)((Dock)Child).Children[1];
            }
            else
            {
                imageElement = (ImageElement)((NinePatch)Child).Child;
            }
        }


    }
}
