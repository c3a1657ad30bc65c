/*
 * An interactable object drawn from a start image, a run of repeated segment images, and an end
 * image, with the start and end images optional. The images are loaded by suffixing the base name
 * with "Start", "Segment" and "End". The width is the sum of the parts. Drawing places the parts
 * left to right and can crop the start image on its left and the end image on its right.
 */
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class TiledObject : InteractableEntity
    {
        private PixImage startImage;
        private PixImage segmentImage;
        private PixImage endImage;
        private int numSegments;
        private bool drawStart;
        private bool drawEnd;
        public int StartImageOffset { get; set; }
        public int EndImageOffset { get; set; }

        public TiledObject(string baseName, int numSegments) : this(baseName, numSegments, true, true)
        {
        }

        public TiledObject(string baseName, int numSegments, bool drawStart, bool drawEnd)
        {
            this.numSegments = numSegments;
            this.drawStart = drawStart;
            this.drawEnd = drawEnd;
            Depth = 0.6f;

            if (drawStart)
            {
                startImage = PixGame.Instance.GetImage(baseName + "Start");
            }

            segmentImage = PixGame.Instance.GetImage(baseName + "Segment");
            if (drawEnd)
            {
                endImage = PixGame.Instance.GetImage(baseName + "End");
            }

            Height = segmentImage.Height;
            // Example: an 8-wide start, three 16-wide segments and an 8-wide end give a width of
            // 64.
            Width = (drawStart ? startImage.Width : 0) + segmentImage.Width * numSegments +
                    (drawEnd ? endImage.Width : 0);
        }

        public override void Draw()
        {
            var curX = X;
            var trueColor = Color * Room.LightColor;
            if (drawStart)
            {
                // The offset trims columns from the left of the start image. Example: an offset of
                // 3 on an 8-wide start draws columns 3 to 7 and advances 5 pixels, so the segments
                // follow on directly.
                if (StartImageOffset != 0)
                {
                    var croppedSourceRect = new Rectangle(StartImageOffset, 0,
                        startImage.Width - StartImageOffset, startImage.Height);
                    graphicsContext.DrawImage(startImage, (int) curX, (int) Y, Depth, ref croppedSourceRect,
                        trueColor);
                    curX += croppedSourceRect.Width;
                }
                else
                {
                    graphicsContext.DrawImage(startImage, (int) curX, (int) Y, Depth, trueColor);
                    curX += startImage.Width;
                }
            }

            for (var i = 0; i < numSegments; i++)
            {
                graphicsContext.DrawImage(segmentImage, (int) curX, (int) Y, Depth, trueColor);
                curX += segmentImage.Width;
            }

            if (drawEnd)
            {
                // The offset trims columns from the right of the end image. Example: an offset of
                // 2 on an 8-wide end draws its first 6 columns.
                if (EndImageOffset != 0)
                {
                    var croppedSourceRect = new Rectangle(0, 0,
                        endImage.Width - EndImageOffset, endImage.Height);
                    graphicsContext.DrawImage(endImage, (int) curX, (int) Y, Depth, ref croppedSourceRect, trueColor);
                }
                else
                {
                    graphicsContext.DrawImage(endImage, (int) curX, (int) Y, Depth, trueColor);
                }
            }
        }
    }
}
