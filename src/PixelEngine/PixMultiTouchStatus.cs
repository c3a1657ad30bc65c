using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// The last positions of the two touches of a two-finger gesture, the lower touch ID first.
    /// A value type, so the manager's field needs no allocation.
    /// </summary>
    public struct PixMultiTouchStatus
    {
        public Vector2 LastPosition;
        public Vector2 LastPosition2;
    }
}
