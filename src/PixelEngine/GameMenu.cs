using System;
using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// A vertical menu of GameMenuItems, one MenuTextButton each. It is driven like UIMenu:
    /// MenuNext and MenuPrevious move the highlight over the visible items, MenuSelect selects the
    /// highlighted item, MenuBack leaves through ExitAction; tapping an item's button selects it.
    /// </summary>
    public class GameMenu : UIMenu
    {
        private static PixColor selectedTextColor = PixColor.Yellow;

        /// <summary>
        /// Runs on MenuBack, and when an item marked ExitOnSelect is selected. May be null.
        /// </summary>
        public Action ExitAction { get; set; }

        public GameMenu()
        {
            ChildSpacing = PixGame.PixelScale;
        }

        public GameMenu(IEnumerable<GameMenuItem> items, Action exitAction) : this()
        {
            ExitAction = exitAction;
            SetMenuItems(items, 0);
        }

        /// <summary>
        /// Replaces the menu's buttons with one per item and highlights the given one.
        /// </summary>
        protected void SetMenuItems(IEnumerable<GameMenuItem> items, int selectedIndex)
        {
            children.Clear();
            foreach (GameMenuItem item in items)
            {
                children.Add(new MenuTextButton(this, item));
            }

            this.selectedIndex = 0;
            if (children.Count > 0)
                SelectIndex(selectedIndex, false);
            ContentsChanged();
        }

        /// <summary>
        /// Selects the item: highlights it, leaves the menu if the item asks to, then runs its
        /// SelectAction. Leaving first means an action that opens a popup is not closed with the
        /// menu.
        /// </summary>
        public void DoSelect(GameMenuItem item)
        {
            int index = children.IndexOf(item.UIElement);
            if (index >= 0 && index != selectedIndex)
                SelectIndex(index, false);

            PixGame.Instance.PlaySound("MenuSelect");

            if (item.ExitOnSelect && ExitAction != null)
                ExitAction();

            if (item.SelectAction != null)
                item.SelectAction();
        }

        public override void HandleInput(PixInputManager inputManager)
        {
            base.HandleInput(inputManager);

            if (children.Count == 0)
                return;

            if (inputManager.WasClicked("MenuSelect"))
            {
                GameMenuButton button = children[selectedIndex] as GameMenuButton;
                if (button != null && button.Visible)
                    DoSelect(button.MenuItem);
            }
            else if (inputManager.WasClicked("MenuBack"))
            {
                PixGame.Instance.PlaySound("MenuBack");
                if (ExitAction != null)
                    ExitAction();
            }
        }

        /// <summary>
        /// The highlighted item's label is drawn in yellow, the others in the default text colour.
        /// </summary>
        public override void SelectionChanged(int oldIndex, int newIndex, bool userInitiated)
        {
            base.SelectionChanged(oldIndex, newIndex, userInitiated);

            if (oldIndex >= 0 && oldIndex < children.Count)
                (children[oldIndex] as GameMenuButton)?.SetColor(TextTouchButton.DefaultTextColor);
            if (newIndex >= 0 && newIndex < children.Count)
                (children[newIndex] as GameMenuButton)?.SetColor(selectedTextColor);

            // UIMenu steps over hidden items one at a time; the sound plays on the item it lands on.
            if (userInitiated && oldIndex != newIndex && newIndex >= 0 && newIndex < children.Count && children[newIndex].Visible)
                PixGame.Instance.PlaySound("MenuMove");
        }
    }
}
