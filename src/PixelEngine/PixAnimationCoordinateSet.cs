using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A named list of points on a sprite, one per frame, as the image manifest stores them.
    /// </summary>
    public class PixAnimationCoordinateSet
    {
        public string Name;
        public List<Point> Coordinates;
    }
}
