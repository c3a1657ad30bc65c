using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
  /// <summary>
  /// Represents a high-level console which can display any number of lines and automatically drop them as they reach the bottom of the console.
  /// </summary>
  public class TextConsole : VerticalStack
  {
    /// <summary>
    /// Gets or sets the PixFont to use to draw the console
    /// </summary>
    public PixFont Font { get; set; }

    /// <summary>
    /// Creates a new Console.  The default height is to fit as many lines as possible within its ContainerLayout.
    /// </summary>
    public TextConsole()
    { }

    public override void UpdateContentLayout()
    {
      base.UpdateContentLayout();
      // Font must be set before the first layout. For example, a height of 100 with row height 8
      // and spacing 2 gives 10 lines.
      numLines = (int)(ContentLayout.Height / (Font.RowHeight + Font.LineSpacing));
      UpdateLines();
    }
    private void UpdateLines()
    {
      // Drops the oldest lines from the top when the console shrinks.
      while (Children.Count > numLines)
        Children.RemoveAt(0);
    }

    /// <summary>
    /// Add a new line to the console
    /// </summary>
    /// <param name="text">Text to write</param>
    public void AddLine(string text)
    {
      TextBlock line = null;
      // When full, the oldest TextBlock is reused as the newest line instead of a new one being
      // allocated. Before the first layout numLines is 0, so lines only accumulate until the next
      // layout trims them.
      if(numLines!=0 && Children.Count==numLines)
      {
        line = (TextBlock)Children[0];
        Children.RemoveAt(0);
      }
      else
      {
        line = new TextBlock();
        line.Font = Font;
      }
      line.Text = text;

      Children.Add(line);
      // Children changed, so the UI must lay out again for the new line to be positioned.
      PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
    }

    int numLines;
  }
}
