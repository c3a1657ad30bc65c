/*
 * A room object whose look is a single named image.
 */
using PixelEngine;

namespace AdventureLib
{
    public class SimpleObject : RoomObject
    {
        public SimpleObject(string textureName)
        {
            InitializeFromSimpleImage(textureName);
        }
    }
}
