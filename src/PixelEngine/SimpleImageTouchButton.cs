/*
 * A touch button with one image that shows its state by tint: the ImageElement child takes
 * PressedColor while pressed and UnpressedColor otherwise. Image, Scale and the colours all cast
 * Child to ImageElement, so replacing Child with another element type makes them throw.
 */
using Microsoft.Xna.Framework;


namespace PixelEngine
{
    // Color change image button
    public class SimpleImageTouchButton : TouchButton
    {
        public PixColor PressedColor { get; set; }

        public PixImage Image
        {
            get { return ((ImageElement)Child).Image; }
            set { ((ImageElement)Child).Image = value; }
        }

        public PixColor UnpressedColor
        {
            get => unpressedColor;
            set
            {
                unpressedColor = value;
                // The constructor sets this before the child exists, so the null check is needed
                // then. The colour reaches the element only on a later set or a press change.
                if (Child != null)
                    ((ImageElement)Child).Color = unpressedColor;

            }
        }

        public float Scale
        {
            get => ((ImageElement)Child).Scale;
            set => ((ImageElement) Child).Scale = value;
        }

        public SimpleImageTouchButton(string imageName)
            : this(null, imageName)
        {
        }

        public SimpleImageTouchButton(string buttonName, string imageName) : this(buttonName, PixGame.Instance.GetImage(imageName))
        {
        }

        public SimpleImageTouchButton(string buttonName,
                                PixImage image) : base(buttonName)
        {
            UnpressedColor = PixColor.White;
            PressedColor = PixColor.Yellow;

            Child = new ImageElement(image);
        }

        protected override void PressedChanged()
        {
            // The base PressedChanged is empty, so it is not called.
            if (Child != null)
                ((ImageElement)Child).Color = Pressed ? PressedColor : UnpressedColor;
        }

        private PixColor unpressedColor;

    }
}
