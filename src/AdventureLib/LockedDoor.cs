using PixelEngine;
using PixelEngine.Graphics;
using PixelEngine.Collision;
using PixelEngine.Serialization;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    /// <summary>
    /// A LockableDoor that starts locked.
    /// </summary>
    public class LockedDoor : LockableDoor
    {
        public LockedDoor()
        {
            Locked = true;
        }
    }
}
