/*
 * Draws one image at its natural pixel size with the content offset as its origin, tinted by
 * Color. Then it draws the wrapped child over the image.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
  /// <summary>
  /// An wrapper that draws an image.
  /// </summary>
  public class ImageWrapper : UIElementWrapper
  {
    public PixColor Color { get; set; }

    /// <summary>
    /// Creates a new ImageWrapper
    /// </summary>
    public ImageWrapper(PixImage image)
    {
      this.image = image;
      Color = PixColor.White
        ;
    }

    /// <summary>
    /// The image's unscaled width and height set the content size.
    /// </summary>
    protected override void GetContentSize(out float width, out float height)
    {
      width = image.Width;
      height = image.Height;
    }

    protected override void DrawContents()
    {
      float z = .5f;
      PixGame.Instance.UIGraphicsContext.DrawImage(image, (int)contentLayout.Offset.X, (int)contentLayout.Offset.Y, z, Color);
      // The child draws after the image, so it appears in front.
      base.DrawContents();
    }

    PixImage image;
    Rectangle drawRectangle;
  }
}
