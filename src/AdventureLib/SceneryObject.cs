/*
 * A plain image object with collisions turned off.
 */
using PixelEngine;

namespace AdventureLib
{
    public class SceneryObject : SimpleObject
    {
        public SceneryObject(string imageName) : base(imageName)
        {
            CollisionEnabled = false;
        }
    }
}
