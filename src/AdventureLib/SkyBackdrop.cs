/*
 * Fills the sky behind outdoor zones with a low-resolution vertical color gradient taken from the
 * current time-of-day color. The constructor sizes an 8-pixel-wide image to the screen height in
 * blocks of twice PixelScale. UpdateImage repaints it, and Draw anchors it to the camera and
 * ground level.
 */
using System;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib;

public class SkyBackdrop : PixDrawable
{
    public SkyBackdrop()
    {
        // With a screen height of 720 and PixelScale 4, pixelDim is 8 and the image gets 90 rows.
        int pixelDim = PixGame.PixelScale * 2;

        Image = new PixImage(8, (int)Math.Ceiling(PixGame.Instance.ScreenHeight / (float)pixelDim), true);
        Scale = pixelDim;
        SrcRectangle = new Rectangle(0, 0, (int)Math.Ceiling(PixGame.Instance.ScreenWidth / (float)pixelDim), Image.Height);
        Depth = 0.9999f;
    }

    public void UpdateImage()
    {
        for (int y = 0; y < Image.Height; y++)
        {
            // Every row gets one color, sampled at the row's fraction of the height.
            PixColor color = AdventureGameState.Instance.TimeOfDayColor.GetGradientColor(y / (float)Image.Height);

            for (int x = 0; x < Image.Width; x++)
            {
                Image.SetPixel(x, y, color);
            }
        }

        // Pixel writes take effect only after the image data is pushed here.
        Image.UpdateImageData();
    }

    public override void Draw()
    {
        X = AdventureGameState.Instance.Scene.CameraX;
        if (AdventureGameState.Instance.GetZone(AdventureGameState.Instance.CurrentRoom.Zone).HasSkyGradient)
        {
            // Placing the top one screen height above ground level puts the gradient's bottom at
            // the zone's ground level.
            Y = -PixGame.Instance.ScreenHeight + AdventureGameState.Instance.GetGroundLevel(AdventureGameState.Instance.CurrentRoom.Zone);

            base.Draw();
        }
    }
}
