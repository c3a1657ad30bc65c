using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A located object with a size, a velocity and an optional pixel mask, which the scene's
    /// collision queries test against. Without a mask the whole bounding box counts as solid.
    /// </summary>
    public class Pix2DCollidableObject : Pix2DLocatableObject
    {
        protected float width;
        protected float height;

        [XmlIgnore]
        public virtual float Width
        {
            get { return width; }
            set { width = value; }
        }

        [XmlIgnore]
        public virtual float Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Horizontal velocity in pixels per second.
        /// </summary>
        [XmlIgnore]
        public float DX { get; set; }

        /// <summary>
        /// Vertical velocity in pixels per second; positive is down.
        /// </summary>
        [XmlIgnore]
        public float DY { get; set; }

        [XmlIgnore]
        public PixMask Mask { get; set; }

        [XmlIgnore]
        public virtual Rectangle BoundingBox
        {
            get { return new Rectangle((int)X, (int)Y, (int)Width, (int)Height); }
        }

        /// <summary>
        /// The horizontal centre; setting it moves the object.
        /// </summary>
        [XmlIgnore]
        public float MidX
        {
            get { return X + Width / 2; }
            set { X = value - Width / 2; }
        }

        [XmlIgnore]
        public float MidY
        {
            get { return Y + Height / 2; }
            set { Y = value - Height / 2; }
        }
    }
}
