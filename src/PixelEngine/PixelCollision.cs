using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// Box and pixel collision tests. A rectangle is where a mask lies in the world, one world
    /// pixel to one mask pixel; a missing mask makes the whole rectangle solid.
    /// </summary>
    public static class PixelCollision
    {
        public static bool CheckCollision(Pix2DCollidableObject a, Pix2DCollidableObject b)
        {
            return CheckCollision(a, a.Mask, b, b.Mask);
        }

        public static bool CheckCollision(Pix2DCollidableObject a, PixMask maskA, Pix2DCollidableObject b, PixMask maskB)
        {
            return IntersectPixels(a.BoundingBox, maskA, b.BoundingBox, maskB);
        }

        /// <summary>
        /// True when the rectangles overlap on at least one pixel that is solid in both masks.
        /// </summary>
        public static bool IntersectPixels(Rectangle rectA, PixMask maskA, Rectangle rectB, PixMask maskB)
        {
            Rectangle overlap = Rectangle.Intersect(rectA, rectB);
            if (overlap.IsEmpty)
            {
                return false;
            }

            if (maskA == null && maskB == null)
            {
                return true;
            }

            for (int y = overlap.Top; y < overlap.Bottom; y++)
            {
                for (int x = overlap.Left; x < overlap.Right; x++)
                {
                    if (IsSolid(maskA, rectA, x, y) && IsSolid(maskB, rectB, x, y))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool AccumulateIntersectionCenter(Rectangle rectA, PixMask maskA, Rectangle rectB, ref float centerX, ref float centerY, ref int numPixels)
        {
            return AccumulateIntersectionCenter(rectA, maskA, rectB, null, ref centerX, ref centerY, ref numPixels);
        }

        /// <summary>
        /// Adds the world position of every pixel solid in both masks to the centre sums and counts
        /// them; true when any pixel was added.
        /// </summary>
        public static bool AccumulateIntersectionCenter(Rectangle rectA, PixMask maskA, Rectangle rectB, PixMask maskB, ref float centerX, ref float centerY, ref int numPixels)
        {
            Rectangle overlap = Rectangle.Intersect(rectA, rectB);
            int pixelsBefore = numPixels;
            for (int y = overlap.Top; y < overlap.Bottom; y++)
            {
                for (int x = overlap.Left; x < overlap.Right; x++)
                {
                    if (IsSolid(maskA, rectA, x, y) && IsSolid(maskB, rectB, x, y))
                    {
                        centerX += x;
                        centerY += y;
                        numPixels++;
                    }
                }
            }

            return numPixels > pixelsBefore;
        }

        private static bool IsSolid(PixMask mask, Rectangle rect, int x, int y)
        {
            return mask == null || mask.GetMask(x - rect.X, y - rect.Y);
        }
    }
}
