using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
  /// <summary>
  /// Represents a simple image display UI element
  /// </summary>
  public class ImageElement : UIElement
  {
    /// <summary>
    /// Gets or sets the image to draw
    /// </summary>
    public PixImage Image
    {
      // Setting an image resets the source rectangle to the whole image. Because this goes through
      // SourceRectangle, the explicit-source draw path becomes active.
      get { return image; }
      set
      {
        image = value;

        if (image == null)
          SourceRectangle = Rectangle.Empty;
        else
          SourceRectangle = new Rectangle(0, 0, image.Width, image.Height);
        // The content size depends on the source rectangle and Scale, so layout is redone whenever
        // the image changes.
        UpdateContentLayout();
      }
    }

    /// <summary>
    /// Gets or sets the image draw scale
    /// </summary>
    public float Scale { get; set; }

    /// <summary>
    /// Gets or sets the sprite effects to draw the image with
    /// </summary>
    public SpriteEffects SpriteEffects { get; set; }

    /// <summary>
    /// Gets or sets the source rectangle to use when drawing the image
    /// </summary>
    public Rectangle SourceRectangle
    {
      get { return sourceRectangle; }
      set
      {
        sourceRectangle = value;
        // Any assignment, even of the full image bounds, selects the draw overload that takes a
        // source rectangle.
        haveSourceRectangle = true;
      }
    }

    /// <summary>
    /// Gets or sets the color to draw the image with
    /// </summary>
    public PixColor Color { get; set; }

    /// <summary>
    /// Gets or sets the action run when the image is tapped
    /// </summary>
    public Action<ImageElement> ClickAction { get; set; }

    /// <summary>
    /// Initializes a new ImageElement which defaults to having no image and a white color.
    /// </summary>
    public ImageElement()
    {
      Color = PixColor.White;
			// Scale must be set before Image is assigned in the other constructors, because the
			// Image setter recomputes layout using it.
			Scale = PixUI.DefaultScale;
			Alpha = 1;
    }

    /// <summary>
    /// Initializes a new ImageElement which will draw the given image with the given color.
    /// </summary>
    public ImageElement(PixImage image, PixColor color)
      : this()
    {
      // Runs after this(), so the defaults above are already in place.
      Image = image;
      Color = color;
    }

    /// <summary>
    /// Initializes a new ImageElement which will draw the given image white.
    /// </summary>
    public ImageElement(PixImage image)
      : this(image, PixColor.White)
    { }

    /// <summary>
    /// Initializes a new ImageElement which will draw the specified image with the given color.
    /// </summary>
    /// <param name="imageName">Name of the image to draw</param>
    /// <param name="color">Color to use to draw the image</param>
    public ImageElement(string imageName, PixColor color)
      : this(PixGame.Instance.GetImage(imageName), color)
    { }

    /// <summary>
    /// Initializes a new ImageElement which will draw the specified image being blended white.
    /// </summary>
    /// <param name="imageName">Name of the image to draw</param>
    public ImageElement(string imageName)
      : this(imageName, PixColor.White)
    { }

    /// <summary>
    /// Resets the source rectangle back to the entire image.
    /// </summary>
    public void ClearSourceRectangle()
    {
      if (image == null)
        SourceRectangle = Rectangle.Empty;
      else
        SourceRectangle = new Rectangle(0, 0, image.Width, image.Height);
      // Cleared after assignment because the SourceRectangle setter turns the flag on. The
      // rectangle still holds the full bounds for sizing.
      haveSourceRectangle = false;
    }

    protected override void DrawContents()
    {
      
      // A null image draws nothing and has zero size.
      if (image != null)
      {
        float z = .5f;
        if (haveSourceRectangle)
          PixGame.Instance.UIGraphicsContext.DrawImage(image, (int)contentLayout.Offset.X, (int)contentLayout.Offset.Y, z, ref sourceRectangle, Color.MultiplyAlpha(ContentLayout.Alpha * Alpha), Scale, SpriteEffects);
        else
          PixGame.Instance.UIGraphicsContext.DrawImage(image, (int)contentLayout.Offset.X, (int)contentLayout.Offset.Y, z, Color.MultiplyAlpha(ContentLayout.Alpha * Alpha), Scale, SpriteEffects);
      }
    }

    public override bool HandleTouch(PixTouch touch)
    {
      // A tappable image takes the touches on it, so they don't reach what lies beneath.
      return ClickAction != null && ContentLayout.ContainsPoint(touch.Position) || base.HandleTouch(touch);
    }

    public override bool HandleGesture(PixGesture gesture)
    {
      if (ClickAction != null && gesture.GestureType == EPixGestureType.Tap && ContentLayout.ContainsPoint(gesture.Position))
      {
        ClickAction(this);
        return true;
      }
      return base.HandleGesture(gesture);
    }

    protected override void GetContentSize(out float width, out float height)
    {
      if (image == null)
        width = height = 0;
	    else
	    {
				// The size is the source region times Scale: a 16x8 region at scale 3 lays out as
				// 48x24.
				width = SourceRectangle.Width * Scale;
				height = SourceRectangle.Height * Scale;
			}
    }

    PixImage image = null;
    float zOffset;
    bool haveSourceRectangle = false;
    Rectangle sourceRectangle;
  }
}
