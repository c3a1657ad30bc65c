using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
  /// <summary>
  /// Represents a stack which can have an active selected item and input can be handled to change the active item.
  /// </summary>
  public class UIMenu : VerticalStack
  {
    protected int selectedIndex;

    /// <summary>
    /// Gets or sets the active UIElement index
    /// </summary>
    public int SelectedIndex { get { return selectedIndex; } set { selectedIndex = value; } }

    public override void HandleInput(PixInputManager inputManager)
    {
      if (children.Count > 0)
      {
        // The selected child sees input before menu navigation changes the selection.
        // selectedIndex must already be a valid child index.
        children[selectedIndex].HandleInput(inputManager);

        // With no visible child the selection stays where it is.
        if (inputManager.WasClicked("MenuNext") && children.Exists(c => c.Visible))
        {
          // Steps past hidden children, wrapping at either end, until a visible one is selected.
          do
          {
            SelectIndex(selectedIndex + 1);
          } while (!Children[selectedIndex].Visible);
        }

        if (inputManager.WasClicked("MenuPrevious") && children.Exists(c => c.Visible))
        {
          do
          {
            SelectIndex(selectedIndex - 1);
          } while (!Children[selectedIndex].Visible);
        }
      }
    }

    /// <summary>
    /// Sets the current selected option and triggers SelectionChanged(index).  Can also wrap to beginning or end of menu.
    /// </summary>
    /// <param name="index"></param>
    public void SelectIndex(int index)
    {
      SelectIndex(index, true);
    }

    /// <summary>
    /// Sets the current selected option and triggers SelectionChanged(index).  Can also wrap to beginning or end of menu.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="userInitiated">Indicated the user caused this selection change</param>
    public void SelectIndex(int index, bool userInitiated)
    {
      // Only one step past either end is wrapped: with 3 children, 3 becomes 0 and -1 becomes 2.
      if (index == children.Count)
        index = 0;

      if (index < 0)
        index = children.Count - 1;

      // Raised before the field is updated, so during the callback selectedIndex still holds the
      // old index.
      SelectionChanged(selectedIndex, index, userInitiated);
      selectedIndex = index;
    }



    /// <summary>
    /// Override this to get notification of when the active index has changed
    /// </summary>
    /// <param name="oldIndex"></param>
    /// <param name="newIndex"></param>
    public virtual void SelectionChanged(int oldIndex, int newIndex, bool userInitiated)
    { }

    public override void HandleMouseLeftButtonPressed(MouseClickEventArgs e)
    {
      UIElement hitElement = FindChildContainingPoint(e.Position);
      // Assigns the field directly, so a tap does not raise SelectionChanged. A tap beside every
      // child keeps the selection.
      if (hitElement != null)
        selectedIndex = Children.IndexOf(hitElement);
      e.Handled = true;

      base.HandleMouseLeftButtonPressed(e);
    }
  }
}
