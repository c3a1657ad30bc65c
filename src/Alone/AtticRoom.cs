/*
 * Shared base for the attic rooms: a fixed light level of 0.8, a camera shifted 20 scaled pixels,
 * and front, mid and back floor lines one scaled pixel apart.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class AtticRoom : AloneRoom
    {
        public override float LightLevel => 0.8f;

        public AtticRoom(string zone, float startX, float startY, string backdropName)
            : base(zone, startX, startY, backdropName)
        {
            //adjust the room so the camera looks down
            CameraYOffset = PixGame.PixelScale * 20;
            FloorFrontOffset = 0;
            FloorMidOffset = PixGame.PixelScale * 1;
            FloorBackOffset = PixGame.PixelScale * 2;
        }
    }
}
