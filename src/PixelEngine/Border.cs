/*
 * Draws a solid frame of four strips around the element's content area, tinted by the border
 * color, while the wrapped child is inset by the same thickness on every side. UpdateContentLayout
 * must run before drawing, because it turns the current ContentLayout into the four strip
 * rectangles that DrawContents then fills with the single white pixel image.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
  /// <summary>
  /// Represents a simple border that can be added to any UIElement
  /// </summary>
  public class Border : UIElementWrapper
  {
    private PixColor borderColor;
    private float borderThickness;

    public PixColor BorderColor { get { return borderColor; } set { borderColor = value; } }
    public float BorderThickness
    {
      get { return borderThickness; }
      set
      {
        borderThickness = value;
        // The same thickness becomes the wrap margin on all four sides, so the child never lies
        // under a strip.
        leftWrapWidth = rightWrapWidth = topWrapHeight = bottomWrapHeight = borderThickness;
      }
    }

    Rectangle top, bottom, right, left;
    Rectangle src = new Rectangle(0, 0, 0, 0);

    /// <summary>
    /// Creates a new Border
    /// </summary>
    public Border() { HorizontalAlignment = EHorizontalAlignment.Stretch; VerticalAlignment = EVerticalAlignment.Stretch; }

    /// <summary>
    /// Creates a new Border
    /// </summary>
    /// <param name="borderColor">Color</param>
    /// <param name="borderThickness">Thickness</param>
    public Border(PixColor borderColor, float borderThickness) { this.borderColor = borderColor; BorderThickness = borderThickness; }
    public override void UpdateContentLayout()
    {
      base.UpdateContentLayout();

      // With offset (10,20), width 100, height 50 and thickness 2, this gives top (10,20,100,2),
      // bottom y 20+50-2=68, and right x 10+100-2=108. The side strips span the full height, so
      // they overlap the top and bottom strips at the corners.
      top = new Rectangle((int)(ContentLayout.Offset.X), (int)(ContentLayout.Offset.Y), (int)ContentLayout.Width, (int)borderThickness);
      bottom = new Rectangle((int)(ContentLayout.Offset.X), (int)(ContentLayout.Offset.Y + ContentLayout.Height - borderThickness), (int)ContentLayout.Width, (int)borderThickness);
      left = new Rectangle((int)(ContentLayout.Offset.X), (int)(ContentLayout.Offset.Y), (int)borderThickness, (int)ContentLayout.Height);
      right = new Rectangle((int)(ContentLayout.Offset.X + ContentLayout.Width - borderThickness), (int)(ContentLayout.Offset.Y), (int)borderThickness, (int)ContentLayout.Height);
    }

    protected override void DrawContents()
    {
      // The child is drawn first, so the strips land on top of it.
      base.DrawContents();

      // The fade combines the layout's alpha with this element's own alpha.
      PixColor drawColor = borderColor.MultiplyAlpha(contentLayout.Alpha * alpha);
      float z = .5f;
      PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref top, drawColor);
      PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref bottom, drawColor);
      PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref left, drawColor);
      PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref right, drawColor);
    }
  }
}
