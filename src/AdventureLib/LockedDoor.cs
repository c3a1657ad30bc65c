/*
 * A LockableDoor that starts locked unless a saved state read in AddedToGame says otherwise.
 */
using PixelEngine;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    public class LockedDoor : LockableDoor
    {
        public LockedDoor()
        {
            Locked = true;
        }
    }
}
