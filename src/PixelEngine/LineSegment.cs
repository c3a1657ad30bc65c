/*
 * Holds a 2D line segment as two public, mutable endpoints, Start and End.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public struct LineSegment
    {
        public Vector2 Start;
        public Vector2 End;

        public LineSegment(Vector2 start, Vector2 end)
        {
            this.Start = start;
            this.End = end;
        }
    }
}
