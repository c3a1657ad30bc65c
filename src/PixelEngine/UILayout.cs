using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A rectangle of the screen, in UI coordinates, with the alpha it is drawn at. A parent hands
    /// one to each child in SetLayout; an element keeps the area for its contents as ContentLayout.
    /// </summary>
    public class UILayout
    {
        /// <summary>
        /// Top-left corner.
        /// </summary>
        public Vector2 Offset { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>
        /// Alpha passed down from the parents, 0 to 1.
        /// </summary>
        public float Alpha { get; set; }

        public float Bottom
        {
            get { return Offset.Y + Height; }
        }

        public UILayout(Vector2 offset, float width, float height, float alpha)
        {
            Offset = offset;
            Width = width;
            Height = height;
            Alpha = alpha;
        }

        /// <summary>
        /// Inclusive of the top and left edges, exclusive of the bottom and right ones.
        /// </summary>
        public bool ContainsPoint(Vector2 point)
        {
            return point.X >= Offset.X && point.X < Offset.X + Width &&
                point.Y >= Offset.Y && point.Y < Offset.Y + Height;
        }
    }
}
