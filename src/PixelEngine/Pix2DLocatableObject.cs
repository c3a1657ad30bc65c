/*
 * Gives a PixObject a 2D location held in the float fields X and Y. Position is a Vector2 view
 * over those fields, and GetDistance returns the straight-line distance to another object or to a
 * point.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
namespace PixelEngine
{
    public class Pix2DLocatableObject : PixObject
    {
        [XmlIgnore]
        public float X;

        [XmlIgnore]
        public float Y;

        [XmlIgnore]
        public Vector2 Position
        {
            // Vector2 is a struct, so the getter returns a fresh copy. Changing that copy's X or Y
            // does not move the object; assign Position instead.
            get { return new Vector2(X, Y); }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        public virtual float GetDistance(Pix2DCollidableObject otherObject)
        {
            return (float)Math.Sqrt((X - otherObject.X) * (X - otherObject.X) + (Y - otherObject.Y) * (Y - otherObject.Y));
        }

        public virtual float GetDistance(float otherX, float otherY)
        {
            // Euclidean distance; from (0, 0) to (3, 4) this gives sqrt(9 + 16) = 5.
            return (float)Math.Sqrt((X - otherX) * (X - otherX) + (Y - otherY) * (Y - otherY));
        }
    }
}
