using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
  /// <summary>
  /// Represents a simple text and image display for displaying help text
  /// </summary>
  public class HelpDisplay : VerticalStack
  {
    /// <summary>
    /// Runs on first use of the type, so PixGame.Instance and its DefaultFont must already exist by
    /// then.
    /// </summary>
    static HelpDisplay()
    {
      DefaultTextColor = PixColor.White;
      DefaultFont = PixGame.Instance.DefaultFont;
    }

    /// <summary>
    /// Gets or sets the default text color
    /// </summary>
    public static PixColor DefaultTextColor { get; set; }

    /// <summary>
    /// Gets or sets the default PixFont
    /// </summary>
    public static PixFont DefaultFont { get; set; }

    /// <summary>
    /// If set to true, the images in AddHelpToolText will be draw with an unpressed ninepatch behind them.
    /// </summary>
    public bool ShowButtonNinePatch { get; set; }

    /// <summary>
    /// Gets or sets the text color to use
    /// </summary>
    public PixColor TextColor { get; set; }

    /// <summary>
    /// Gets or sets the PixFont to use
    /// </summary>
    public PixFont Font { get; set; }

    /// <summary>
    /// Creates a new HelpDisplay
    /// </summary>
    public HelpDisplay()
    {
      ChildSpacing = PixUI.DefaultScale * 4;
      // The static defaults are copied, so later changes to them only affect displays created
      // afterwards.
      TextColor = DefaultTextColor;
      Font = DefaultFont;
      ShowButtonNinePatch = true;
    }

    /// <summary>
    /// Adds an empty line row to the display
    /// </summary>
    public void AddLineBreak()
    {
      // A blank spacer half a text line tall.
      Children.Add(new UIElement() { Height = Font.TextHeight * .5f });
    }

    /// <summary>
    /// Adds a row of text
    /// </summary>
    /// <param name="text">Text to display</param>
    public void AddHelpText(string text)
    {
      Children.Add(new TextBlock(text) { TextColor = TextColor, Font = Font });
    }

    /// <summary>
    /// Adds a row with one or more help images (control buttons, etc) followed by text for describing the action.
    /// </summary>
    /// <param name="text">Text to display</param>
    /// <param name="imageNames">One or more images to draw</param>
    public void AddHelpToolText(string text, params string[] imageNames)
    {
      // The default image size scales with the UI: at DefaultScale 3, images are 60 pixels square.
      AddHelpToolText(text, (int)(PixUI.DefaultScale * 20), imageNames);
    }

    /// <summary>
    /// Adds a row with one or more help images (control buttons, etc) followed by text for describing the action.
    /// </summary>
    /// <param name="text">Text to display</param>
    /// <param name="imageSize">The size to draw the images at</param>
    /// <param name="imageNames">One or more images to draw</param>
    public void AddHelpToolText(string text, int imageSize, params string[] imageNames)
    {
      // Images are looked up by name in order. A name with no image gives a null entry, which
      // draws nothing and takes no space.
      PixImage[] images = new PixImage[imageNames.Length];
      for (int i = 0; i < imageNames.Length; i++)
        images[i] = PixGame.Instance.GetImage(imageNames[i]);
      AddHelpToolText(text, imageSize, images);
    }

    /// <summary>
    /// Adds a row with one or more help images (control buttons, etc) followed by text for describing the action.
    /// </summary>
    /// <param name="text">Text to display</param>
    /// <param name="imageSize">The size to draw the images at</param>
    /// <param name="images">One or more images to draw</param>
    public void AddHelpToolText(string text, int imageSize, params PixImage[] images)
    {
      HorizontalStack controlWrapper = new HorizontalStack();
      foreach (PixImage image in images)
      {
        // With the nine-patch, the backing square gets imageSize and the image is centred inside
        // it at its own scale. Without it, the image element itself is given imageSize.
        if (ShowButtonNinePatch)
          controlWrapper.Children.Add(new NinePatch(PixUI.DefaultUnpressedNinePatch) { Width = imageSize, Height = imageSize, VerticalAlignment = EVerticalAlignment.Center, Child = new ImageElement(image) { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center } });
        else
          controlWrapper.Children.Add(new ImageElement(image) { Width = imageSize, Height = imageSize, VerticalAlignment = EVerticalAlignment.Center });
      }
      // A fixed gap of 10 times DefaultScale separates the images from the description text.
      controlWrapper.Children.Add(new UIElement() { Width = PixUI.DefaultScale * 10 });
      controlWrapper.Children.Add(new TextBlock(text) { TextColor = TextColor, Font = Font, VerticalAlignment= EVerticalAlignment.Center });

      Children.Add(controlWrapper);
    }
  }
}
