/*
 * A 2D scene whose camera and draw calls work in whole pixels. The camera position lives in two
 * float fields that Update advances by a velocity before the base update runs the scene's objects.
 * The camera transform truncates that position to integers. Every draw override truncates its x
 * and y to int before forwarding to the shared GraphicsContext, so sprites and text land on whole
 * pixel positions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace PixelEngine;

public class PixPixelScene : PixScene2D
{
    /// <summary>
    /// Fractional positions are kept here so that slow camera velocities still accumulate between
    /// frames. Only the transform truncates them.
    /// </summary>
    private float cameraX;
    /// <summary>
    /// Camera velocity in pixels per second, integrated in Update.
    /// </summary>
    private float cameraDX;

    private float cameraY;
    private float cameraDY;
    private Rectangle cameraDest;

    public override Vector2 CameraPosition
    {
        // Built from the same fields that CameraX and CameraY read, so both views of the position
        // always agree.
        get => new Vector2(CameraX, CameraY);
        set
        {
            cameraX = value.X;
            cameraY = value.Y;
        }
    }

    public override float CameraX
    {
        get => cameraX;
        set => cameraX = value;
    }

    public override float CameraDX
    {
        get => cameraDX;
        set => cameraDX = value;
    }

    public override float CameraY
    {
        get => cameraY;
        set => cameraY = value;
    }
    public override float CameraDY
    {
        get => cameraDY;
        set => cameraDY = value;
    }

    public override Matrix GetCameraTransform()
    {
        // The (int) cast truncates toward zero. With cameraX = 10.7 the translation is -10, so the
        // whole scene shifts by whole pixels.
        return Matrix.CreateTranslation(new Vector3((int)-cameraX, (int)-cameraY, 0));
    }

    public override void Update(float secondsElapsed)
    {
        // The camera moves before the objects update, so objects see this frame's camera position.
        CameraX += cameraDX * secondsElapsed;
        CameraY += cameraDY * secondsElapsed;
        base.Update(secondsElapsed);
    }

    private Rectangle emptySrc = new(0, 0, 0, 0);

    public override void DrawImage(PixImage image, float x, float y, float depth)
    {
        // The int-cast coordinates select the float overloads, with values that are already whole
        // numbers.
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, PixColor.White);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
    {
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, color);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
    {
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, color, scale);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
    {
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, color, scale, spriteEffects);
    }


    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect)
    {
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, ref srcRect, PixColor.White);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
    {
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, ref srcRect, color);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
    {
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, ref srcRect, color, scale);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
    {
        GraphicsContext.DrawImage(image, (int)x, (int)y, depth, ref srcRect, color, scale, spriteEffects);
    }


    public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect)
    {
        GraphicsContext.DrawImage(image, depth, ref srcRect, ref destRect, PixColor.White);
    }

    public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
    {
        // destRect is copied into a local, so anything the context writes through its ref
        // parameter cannot reach the caller's rectangle.
        var dest = destRect;

        GraphicsContext.DrawImage(image, depth, ref srcRect, ref dest, color);
    }

    public override void DrawRectangle(ref Rectangle destRect, float depth, PixColor color)
    {
        // Stretches the one-pixel white image over destRect, tinted by color, using the field
        // emptySrc as the source rectangle.
        GraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, depth, ref emptySrc, ref destRect, color);
    }

    public override void DrawText(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
    {
        // Text is also snapped to whole pixels before the font draws it through GraphicsContext.
        font.DrawString(text, GraphicsContext, (int)x, (int)y, depth, color, scale);
    }
    public override void DrawText(string text, PixFont font, float x, float y, float depth, PixColor color, float scale)
    {
        font.DrawString(text, GraphicsContext, (int)x, (int)y, depth, color, scale);
    }
}
