/*
 * Fills the current zone with drifting cloud sprites and wraps each one around the zone's
 * horizontal bounds. AddClouds writes the zone rectangle into the static minX and maxX that every
 * cloud's Update reads, so clouds from an earlier call follow the latest zone's bounds. Clouds are
 * spaced half a room width to one room width apart, and each one gets a slightly larger depth than
 * the last.
 */
using System;
using Microsoft.Xna.Framework;
using PixelEngine;
namespace AdventureLib
{
    public class Cloud : PixEntity
    {
        /// <summary>
        /// Shared by all clouds and set only by AddClouds.
        /// </summary>
        private static float minX, maxX;
        public static void AddClouds()
        {
            float minY, maxY;
            AdventureGameState.Instance.GetZone(AdventureGameState.Instance.CurrentRoom.Zone).GetZoneRectangle(out minX, out minY, out maxX, out maxY);
            float x = minX;
            float depth = 0.99f;
            while (x < maxX)
            {
                Cloud cloud = new Cloud();
                cloud.Depth = depth;
                cloud.X = x;
                cloud.Y = (-15 + PixGame.Random.Next(20)) * PixGame.PixelScale;
                cloud.DX = 2 + PixGame.Random.Next() * 2.5f * PixGame.PixelScale;
                AdventureGameState.Instance.Scene.AddObject(cloud);
                x += Room.RoomWidth * (0.5f + PixGame.Random.Next() * 0.5f);
                depth += 0.0001f;
            }
        }
        private RandomBucket<string> cloudBucket = new RandomBucket<string>(PixGame.Random).Add("Cloud1", 1).Add("Cloud2", 2);
        public Cloud()
        {
            Image = PixGame.Instance.GetImage(cloudBucket.Choose());
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Past the right edge a cloud restarts fully off the left side (minX minus its width).
            // Once its right edge is left of minX it jumps to maxX, so wrapping works in either
            // direction of DX.
            if (X > maxX)
            {
                X = minX - Width;
            }
            else if (BoundingBox.Right < minX)
            {
                X = maxX;
            }
        }

        public override void Draw()
        {
            // Skips drawing when the cloud lies wholly outside the camera's screen area.
            if (X > Scene.CameraX + AdventureGame.Instance.ScreenWidth || BoundingBox.Right < Scene.CameraX || Y > Scene.CameraY + AdventureGame.Instance.ScreenHeight || BoundingBox.Bottom < Scene.CameraY)
            {
                return;
            }
            base.Draw();
            // The colour is set after drawing, so a change in light level shows on the next frame.
            Color = PixColor.White * AdventureGameState.Instance.TimeOfDayColor.LightLevel;
        }
    }
}
