/*
 * Draws a resizable frame around the wrapped UI content by cutting one source image into a
 * three-by-three grid and stretching only the middle row and column to fit the element's size. The
 * constructors store the image and corner sizes and call UpdateImage, which derives the middle
 * strip sizes and calls ContentsChanged. UpdateContentLayout then turns those sizes and the
 * current layout offset into nine source and destination rectangles kept in fields, and
 * DrawContents reads those fields when drawing. The rectangles are rebuilt only in
 * UpdateContentLayout, so new images or corner sizes reach the screen only after a layout pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
    /// <summary>
    /// A NinePatch UI element that can be resized while maintaining
    /// the integrity of the ninepatch image. That is to say, the corners
    /// will always look the same while the mid section will scale.
    /// https://en.wikipedia.org/wiki/9-slice_scaling
    /// </summary>
    public class NinePatch : UIElementWrapper
    {
        /// <summary>
        /// Color of this nine patch.
        /// </summary>
        public PixColor Color { get; set; }
        /// <summary>
        /// Scale to apply while drawing.
        /// </summary>
        public float Scale { get; set; }
        /// <summary>
        /// If true this ninepatch will draw on top of its content.
        /// </summary>
        public bool DrawOnTop { get; set; }

        /// <summary>
        /// Backing field for Image, read directly by the layout and draw code; while it is null no
        /// rectangles are built and only the wrapped contents are drawn.
        /// </summary>
        private PixImage image;
        /// <summary>
        /// Setting Image only swaps the field; the middle strip sizes stay those of the previous
        /// image until UpdateImage is called.
        /// </summary>
        public PixImage Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }
        /// <summary>
        /// Top row of the grid: a fixed-size corner, an edge stretched horizontally to the target
        /// width, and another fixed-size corner.
        /// </summary>
        private NinePatchRectangle ul;
        private NinePatchRectangle um;
        private NinePatchRectangle ur;

        /// <summary>
        /// Middle row: the side pieces keep the corner width but stretch vertically; m is the
        /// stretched centre and is only built and drawn when drawCenter is true.
        /// </summary>
        private NinePatchRectangle ml;
        private NinePatchRectangle m;
        private NinePatchRectangle mr;

        /// <summary>
        /// Bottom row, laid out like the top row but placed below the stretched height.
        /// </summary>
        private NinePatchRectangle ll;
        private NinePatchRectangle lm;
        private NinePatchRectangle lr;

        /// <summary>
        /// Width of each ninepatch texel.
        /// </summary>
        public int CornerTexelWidth { get; private set; }

        /// <summary>
        /// Height of each ninepatch texel.
        /// </summary>
        public int CornerTexelHeight { get; private set; }

        /// <summary>
        /// Size of the stretchable strip in the source image, which is the image size minus both
        /// corners. With half-size corners it is 0 for an even size and 1 for an odd one; a 9 pixel
        /// wide image gives corners of 4 and a middle of 1.
        /// </summary>
        private int midTexelWidth;
        private int midTexelHeight;

        /// <summary>
        /// If true the mid texel segment will be drawn as well.
        /// otherwise it will be treated as transparent and ignored.
        /// </summary>
        private bool drawCenter;

        /// <summary>
        /// Create a ninepatch UIElement with
        /// the image with the given name
        /// </summary>
        /// <param name="imageName"></param>
        public NinePatch(string imageName)
            : this(PixGame.Instance.GetImage(imageName), true)
        {

        }
        public NinePatch(PixImage image)
            : this(image, true)
        {

        }

        /// <summary>
        /// Corners default to half the image size by integer division, leaving a middle strip of at
        /// most one texel; a null image gives zero corners.
        /// </summary>
        public NinePatch(PixImage image, bool drawCenter)
            : this(image, image != null ? image.Width / 2 : 0, image != null ? image.Height / 2 : 0, drawCenter)
        {

        }
        public NinePatch(PixImage image, int cornerTexelWidth, int cornerTexelHeight, bool drawCenter)
        {
            this.image = image;
            this.drawCenter = drawCenter;
            Scale = PixUI.DefaultScale;
            CornerTexelWidth = cornerTexelWidth;
            CornerTexelHeight = cornerTexelHeight;
            // Without an image the middle strip sizes stay 0 and UpdateImage is not run, since it
            // reads the image size.
            if (image != null)
            {
                UpdateImage(cornerTexelWidth, cornerTexelHeight);
            }
            Color = PixColor.White;
        }
        /// <summary>
        /// Update internal structures of this nine patch
        /// with the current configurations.
        /// This should be called if the Image
        /// or CornerTexelWidth or CornerTexelHeight is changed.
        /// </summary>
        public void UpdateImage()
        {
            // Always resets the corners to half the image size, dropping any custom corner sizes;
            // the image must not be null because its Width is read.
            UpdateImage(image.Width / 2, image.Height / 2);
        }
        public void UpdateImage(int cornerTexelWidth, int cornerTexelHeight)
        {
            CornerTexelWidth = cornerTexelWidth;
            CornerTexelHeight = cornerTexelHeight;
            // Example: a 32 pixel wide image with 10 pixel corners leaves a 12 pixel middle strip,
            // read from x 10 to 21.
            midTexelWidth = image.Width - CornerTexelWidth * 2;
            midTexelHeight = image.Height - CornerTexelHeight * 2;
            // The rectangles built in UpdateContentLayout depend on these sizes, so the element is
            // told its contents changed.
            ContentsChanged();
        }
        public override void UpdateContentLayout()
        {
            // The base layout runs first so ContentLayout holds the current offset and size before
            // the rectangles read them.
            base.UpdateContentLayout();

            if (image == null)
            {
                return;
            }

            // Stretched span between the two corners: a nonzero Width wins, and a Width of 0 falls
            // back to the laid out content width. Example: Width 100 with 4 pixel corners gives
            // 92, so the right column starts at offset X plus 96.
            var targetWidth = (int)(Width != 0 ? Width : ContentLayout.Width) - CornerTexelWidth * 2;
            var targetHeight = (int)(Height != 0 ? Height : ContentLayout.Height) - CornerTexelHeight * 2;

            // Each piece reads the image column at 0, at the corner width, or at the corner plus
            // middle width, and maps it to the same column order on screen, starting at the
            // content offset; corners keep their texel size while edges take the target span.
            ul = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    0,
                    0,
                    CornerTexelWidth,
                    CornerTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X,
                    (int)ContentLayout.Offset.Y,
                    CornerTexelWidth,
                    CornerTexelHeight
                    )
            };
            um = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    CornerTexelWidth,
                    0,
                    midTexelWidth,
                    CornerTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X + CornerTexelWidth,
                    (int)ContentLayout.Offset.Y,
                    targetWidth,
                    CornerTexelHeight
                    )
            };
            ur = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    CornerTexelWidth + midTexelWidth,
                    0,
                    CornerTexelWidth,
                    CornerTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X + CornerTexelWidth + targetWidth,
                    (int)ContentLayout.Offset.Y,
                    CornerTexelWidth,
                    CornerTexelHeight
                    )
            };
            ml = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    0,
                    CornerTexelHeight,
                    CornerTexelWidth,
                    midTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X,
                    (int)ContentLayout.Offset.Y + CornerTexelHeight,
                    CornerTexelWidth,
                    targetHeight
                    )
            };
            // When drawCenter is false, m is left unchanged and is never drawn.
            if (drawCenter)
            {
                m = new NinePatchRectangle()
                {
                    Source = new Rectangle(
                        CornerTexelWidth,
                        CornerTexelHeight,
                        midTexelWidth,
                        midTexelHeight
                        ),
                    Destination = new Rectangle(
                        (int)ContentLayout.Offset.X + CornerTexelWidth,
                        (int)ContentLayout.Offset.Y + CornerTexelHeight,
                        targetWidth,
                        targetHeight
                        )
                };
            }
            mr = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    CornerTexelWidth + midTexelWidth,
                    CornerTexelHeight,
                    CornerTexelWidth,
                    midTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X + CornerTexelWidth + targetWidth,
                    (int)ContentLayout.Offset.Y + CornerTexelHeight,
                    CornerTexelWidth,
                    targetHeight
                    )
            };
            ll = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    0,
                    CornerTexelHeight + midTexelHeight,
                    CornerTexelWidth,
                    CornerTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X,
                    (int)ContentLayout.Offset.Y + CornerTexelHeight + targetHeight,
                    CornerTexelWidth,
                    CornerTexelHeight
                    )
            };
            lm = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    CornerTexelWidth,
                    CornerTexelHeight + midTexelHeight,
                    midTexelWidth,
                    CornerTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X + CornerTexelWidth,
                    (int)ContentLayout.Offset.Y + CornerTexelHeight + targetHeight,
                    targetWidth,
                    CornerTexelHeight
                    )
            };
            lr = new NinePatchRectangle()
            {
                Source = new Rectangle(
                    CornerTexelWidth + midTexelWidth,
                    CornerTexelHeight + midTexelHeight,
                    CornerTexelWidth,
                    CornerTexelHeight
                    ),
                Destination = new Rectangle(
                    (int)ContentLayout.Offset.X + CornerTexelWidth + targetWidth,
                    (int)ContentLayout.Offset.Y + CornerTexelHeight + targetHeight,
                    CornerTexelWidth,
                    CornerTexelHeight
                    )
            };
        }

        protected override void DrawContents()
        {
            // With DrawOnTop the wrapped contents are drawn before the patch pieces, which are
            // then issued over them; otherwise the patch goes first and the contents follow.
            if (DrawOnTop)
            {
                base.DrawContents();
            }
            if (image != null)
            {

                // Every piece uses the same fixed depth, so only the call order below separates
                // them.
                var depth = 0.5f;
                // Final alpha multiplies the colour's alpha by the layout alpha and the element
                // alpha, then truncates to int: 255 times 0.5 times 1 gives 127.
                var color = new PixColor(Color.R, Color.G, Color.B, (int)(Color.A * ContentLayout.Alpha * Alpha));
                // Uses the rectangles from the last UpdateContentLayout, not the current size, so
                // a resize shows only after a new layout pass.
                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref ul.Source, ref ul.Destination, color);
                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref um.Source, ref um.Destination, color);
                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref ur.Source, ref ur.Destination, color);

                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref ml.Source, ref ml.Destination, color);
                if (drawCenter)
                {
                    PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref m.Source, ref m.Destination, color);
                }
                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref mr.Source, ref mr.Destination, color);

                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref ll.Source, ref ll.Destination, color);
                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref lm.Source, ref lm.Destination, color);
                PixGame.Instance.UIGraphicsContext.DrawImage(image, depth, ref lr.Source, ref lr.Destination, color);
            }
            // Runs only when DrawOnTop is false, so the contents are drawn after the patch; at
            // most one of the two base calls runs per draw.
            if (!DrawOnTop)
            {
                base.DrawContents();
            }
        }
    }
}
