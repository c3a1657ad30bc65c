/*
 * A Door that uses the given image with stairs action text and a stairs sound.
 */
using PixelEngine;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    public class Stairs : Door
    {
        public Stairs(string stairsImage) : base(stairsImage)
        {
            ActionString = "Take Stairs";
            DoorSound = "Stairs";
        }
    }
}
