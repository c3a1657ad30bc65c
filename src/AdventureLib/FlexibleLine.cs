/*
 * Links two entities with a line that pulls the controlled one toward the controlling one
 * horizontally, and draws a pixel-stepped line between them. Both entities are cast to
 * IFlexibleLineEndpoint, whose LineOffset gives the attachment point, so both must implement it.
 * Update adds a velocity that grows with the cube of the horizontal gap and limits that gap to the
 * smaller of MaxDist and the vertical gap. Draw walks up from the lower end one pixel cell at a
 * time and steps sideways toward the upper end.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class FlexibleLine : RoomObject
    {
        private PixEntity controllingObject;
        private PixEntity controlledObject;
        private Rectangle rect;
        private int pixelScale;
        public float MaxDist { get; set; }
        public float SkipFactor { get; set; }

        public FlexibleLine(PixEntity controllingObject, PixEntity controlledObject) : this(controllingObject, controlledObject, PixGame.PixelScale)
        {
            Color = new PixColor(1, 1, 1, 0.4f);
        }

        public FlexibleLine(PixEntity controllingObject, PixEntity controlledObject, int pixelScale)
        {
            this.controllingObject = controllingObject;
            this.controlledObject = controlledObject;
            this.pixelScale = pixelScale;
            rect = new Rectangle(0, 0, pixelScale, pixelScale);
            // By default the horizontal gap may reach ten pixel cells.
            MaxDist = pixelScale * 10;
            SkipFactor = 0.2f;
            Depth = 0.19f;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Positive when the controlling attachment point is to the right of the controlled
            // one.
            float lineX = (controllingObject.X + (controllingObject as IFlexibleLineEndpoint).LineOffset.X - (controlledObject.X + (controlledObject as IFlexibleLineEndpoint).LineOffset.X));
            float lineY = (controllingObject.Y + (controllingObject as IFlexibleLineEndpoint).LineOffset.Y - (controlledObject.Y + (controlledObject as IFlexibleLineEndpoint).LineOffset.Y));
            // The gap is measured in pixel cells and cubed. For example, a 40-unit gap at pixel
            // scale 4 is 10 cells, giving 1000 × 0.3 = 300 per second, or 5 at 1/60 s per frame.
            float velChange = (float)Math.Pow(Math.Abs(lineX) / pixelScale, 3) * secondsElapsed * 0.3f;
            // A nearly level line has a small vertical gap, so it allows almost no horizontal
            // offset.
            float maxDist = MathHelper.Min(MaxDist, Math.Abs(lineY));

            if (lineX > 0)
            {
                controlledObject.DX += velChange;
            }
            else
            {
                controlledObject.DX -= velChange;
            }
            // Snaps the controlled end back so that its gap equals the allowed maximum, keeping it
            // on the same side.
            if (lineX > maxDist)
            {
                controlledObject.X = controllingObject.X + (controllingObject as IFlexibleLineEndpoint).LineOffset.X - maxDist - (controlledObject as IFlexibleLineEndpoint).LineOffset.X;
            }
            else if (lineX < -maxDist)
            {
                controlledObject.X = controllingObject.X + (controllingObject as IFlexibleLineEndpoint).LineOffset.X + maxDist - (controlledObject as IFlexibleLineEndpoint).LineOffset.X;
            }
            
        }

        public override void Draw()
        {
            // Nothing is drawn when neither endpoint's box touches the camera rectangle.
            if (!(controlledObject.BoundingBox.Intersects(Scene.CameraRectangle) || controllingObject.BoundingBox.Intersects(Scene.CameraRectangle)))
            {
                return;
            }
            // After this swap, top holds the smaller Y, and the loop runs from bottom's Y down to
            // top's Y.
            PixEntity top = controllingObject, bottom = controlledObject;
            if (top.Y > bottom.Y)
            {
                top = controlledObject;
                bottom = controllingObject;
            }

            float y1 = bottom.Y + (bottom as IFlexibleLineEndpoint).LineOffset.Y;
            float y2 = top.Y + (top as IFlexibleLineEndpoint).LineOffset.Y;
            float x1 = bottom.X + (bottom as IFlexibleLineEndpoint).LineOffset.X;
            float x2 = top.X + (top as IFlexibleLineEndpoint).LineOffset.X;

            float dx = x2 - x1;
            // Scales the number of rows per column of horizontal travel by SkipFactor. When dx is
            // 0 this is infinite, so after the first row no further sideways steps are taken.
            float skipY = (Math.Abs(y2 - y1) / Math.Abs(dx)) * SkipFactor;
            float currSkip = 0;
            float skipCounter = 1;

            // Draws one cell-sized square per row, moving up by one pixel cell each pass.
            for (float y = y1; y >= y2; y -= pixelScale)
            {
                // Snaps both coordinates to the pixel-cell grid.
                float x = (float)Math.Round(x1 / pixelScale) * pixelScale;
                float yy = (float)Math.Round(y / pixelScale) * pixelScale;
                rect.X = (int)x;
                rect.Y = (int)yy;
                graphicsContext.DrawRectangle(ref rect, Depth, Color);
                // The threshold grows by skipY after each sideways step, while the counter
                // restarts at 1, so the waits between steps get longer. With skipY equal to 1,
                // steps happen on rows 0, 1, 3 and 6, which gives a curved line.
                if (skipCounter >= currSkip)
                {
                    skipCounter = 1;
                    currSkip += skipY;
                    if (dx > 0)
                    {
                        // Stops at x2, so the line does not step past the upper end.
                        if (x < x2) x1 += pixelScale;
                    }
                    else
                    {
                        if (x > x2) x1 -= pixelScale;
                    }
                }
                else
                {
                    skipCounter++;
                }
            }
        }
    }
}
