/*
 * Staircase door types. Each passes its own name to the Door base and sets its action prompt, and
 * both use the shared "Ladder" sound.
 */
using AdventureLib;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace Alone
{
    public class StairsUp : Door
    {
        public StairsUp() : base("StairsUp")
        {
            ActionString = "Go Upstairs";
            DoorSound = "Ladder";
        }
    }

    public class StairsDown : Door
    {
        public StairsDown() : base("StairsDown")
        {
            ActionString = "Go Downstairs";
            DoorSound = "Ladder";
        }
    }
}
