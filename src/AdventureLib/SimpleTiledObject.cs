/*
 * Draws one segment image repeated a given number of times in a row, always tinted by the room
 * light.
 */
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class SimpleTiledObject : RoomObject
    {
        private PixImage segmentImage;
        private int numSegments;

        public SimpleTiledObject(string imageName, int numSegments)
        {
            this.numSegments = numSegments;
            Depth = 0.6f;
            segmentImage = PixGame.Instance.GetImage(imageName);
            Height = segmentImage.Height;
            // Example: a 16-pixel-wide segment repeated 4 times gives a width of 64.
            Width = segmentImage.Width * numSegments;
        }

        public override void Draw()
        {
            var curX = X;
            // Expects Room to be set; the room light is applied regardless of IsLit.
            var trueColor = Color * Room.LightColor;
            for (var i = 0; i < numSegments; i++)
            {
                graphicsContext.DrawImage(segmentImage, (int) curX, (int) Y, Depth, trueColor);
                curX += segmentImage.Width;
            }
        }
    }
}
