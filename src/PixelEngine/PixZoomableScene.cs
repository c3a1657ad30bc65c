/*
 * A 2D scene whose view comes from a Camera2D, which supplies the camera position and transform
 * and is stepped before the scene's objects each frame. The draw overrides forward to
 * GraphicsContext with x and y unchanged, so sprites keep sub-pixel positions under the camera
 * transform. CameraX, CameraY and their velocities are not overridden and remain separate
 * auto-properties that do not read or move Camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace PixelEngine;

public class PixZoomableScene : PixScene2D
{
    /// <summary>
    /// Created in the constructor and never replaced, because the setter is private.
    /// </summary>
    public Camera2D Camera { get; private set; }

    public PixZoomableScene()
    {
        Camera = new Camera2D();
    }

    public override Vector2 CameraPosition
    {
        // Reads and writes the camera object directly, so setting CameraPosition has no effect on
        // CameraX or CameraY.
        get => Camera.Position;
        set => Camera.Position = value;
    }


    public override Matrix GetCameraTransform()
    {
        return Camera.Transform;
    }

    public override void Update(float secondsElapsed)
    {
        // The camera advances first, so objects that read the camera during their own update see
        // this frame's values.
        Camera.Update(secondsElapsed);
        base.Update(secondsElapsed);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth)
    {
        // Coordinates pass through as floats; there is no pixel snapping here.
        GraphicsContext.DrawImage(image, x, y, depth, PixColor.White);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
    {
        GraphicsContext.DrawImage(image, x, y, depth, color);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
    {
        GraphicsContext.DrawImage(image, x, y, depth, color, scale);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
    {
        GraphicsContext.DrawImage(image, x, y, depth, color, scale, spriteEffects);
    }


    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect)
    {
        GraphicsContext.DrawImage(image, x, y, depth, ref srcRect, PixColor.White);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
    {
        GraphicsContext.DrawImage(image, x, y, depth, ref srcRect, color);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
    {
        GraphicsContext.DrawImage(image, x, y, depth, ref srcRect, color, scale);
    }

    public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
    {
        GraphicsContext.DrawImage(image, x, y, depth, ref srcRect, color, scale, spriteEffects);
    }


    public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect)
    {
        // Calls this class's own five-argument overload, so a subclass override of that overload
        // also handles the white-tint case.
        DrawImage(image, depth, ref srcRect, ref destRect, PixColor.White);
    }

    public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
    {
        // destRect is passed by ref directly, so a write made by the context reaches the caller's
        // rectangle.
        GraphicsContext.DrawImage(image, depth, ref srcRect, ref destRect, color);
    }

    public override void DrawText(StringBuilder text, PixFont font, float x, float y, float depth, PixColor color, float scale)
    {
        // Only the StringBuilder overload of DrawText is overridden. The string overload and
        // DrawRectangle use PixScene2D's empty methods and draw nothing.
        font.DrawString(text, GraphicsContext, x, y, depth, color, scale);
    }
}
