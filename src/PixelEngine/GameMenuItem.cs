using System;

namespace PixelEngine
{
    /// <summary>
    /// One entry of a GameMenu: its label, what selecting it does, and the button that shows it.
    /// </summary>
    public class GameMenuItem
    {
        /// <summary>
        /// The label shown on the item's button.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Runs when the item is selected. May be null.
        /// </summary>
        public Action SelectAction { get; set; }

        /// <summary>
        /// Leaves the menu (runs its ExitAction) when the item is selected.
        /// </summary>
        public bool ExitOnSelect { get; set; }

        /// <summary>
        /// Font of the label; null uses the game's default font.
        /// </summary>
        public PixFont Font { get; set; }

        /// <summary>
        /// The button showing this item, set when the menu builds it.
        /// </summary>
        public UIElement UIElement { get; set; }
    }
}
