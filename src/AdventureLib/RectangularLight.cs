/*
 * Draws a solid tinted rectangle by stretching the engine's single white pixel image. It is drawn
 * only while its room is in the current zone and its area overlaps the camera view.
 */
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class RectangularLight : RoomObject
    {
        private Rectangle destRect;

        public RectangularLight(float x, float y, int width, int height)
        {
            Image = PixGame.Instance.SingleWhitePixelImage;
            X = x;
            Y = y;
            // Only the size is fixed here; X and Y are copied in, truncated to integers, on every
            // draw.
            destRect = new Rectangle(0, 0, width, height);
            Depth = 0.979f;
            Color = new PixColor(140, 140, 40);
            IsLit = false;
        }

        public override void Draw()
        {
            // Skips drawing when the room is missing, when it is in another zone, or when the
            // object lies fully outside the screen-sized camera rectangle.
            if (Room == null || Room.Zone != AdventureGameState.Instance.CurrentRoom.Zone)
                return;
            if (X > Scene.CameraX + AdventureGame.Instance.ScreenWidth ||
                BoundingBox.Right < Scene.CameraX ||
                Y > Scene.CameraY + AdventureGame.Instance.ScreenHeight ||
                BoundingBox.Bottom < Scene.CameraY)
                return;
            destRect.X = (int) X;
            destRect.Y = (int) Y;
            // When lit, the colour is tinted by the room light for this one draw and then
            // restored, so the tint does not build up from frame to frame.
            var oldColor = Color;
            if (IsLit && Room != null)
            {
                Color *= Room.LightColor;
            }

            graphicsContext.DrawRectangle(ref destRect, Depth, Color);
            Color = oldColor;
        }
    }
}
