/*
 * Builds a panel with two rows that show what the item and interact actions would do right now.
 * Each row is a touch button holding an input label and a text block. The label depends on the
 * display type: a key hint for keyboard, an input image for gamepad, or a bracketed word for
 * touch. SetText is the only update path: it hides rows whose text is empty, shows or hides the
 * whole panel and requests a layout pass. When the panel goes from hidden to shown, DrawContents
 * skips its next two draw calls.
 */
using System;
using System.Text;
using PixelEngine;

namespace AdventureLib
{
    public class ActionContextDisplay : VerticalStack
    {
        private HorizontalStack interactDisplay;
        private HorizontalStack itemDisplay;

        private TextBlock interactText;
        private TextBlock itemText;
        private BorderedTouchButton interactButton;
        private BorderedTouchButton itemButton;

        private bool desiredVisible;
        private int suppressFrames;
        private float fadeSpeed = 5f;

        /// <summary>
        /// The panel starts hidden with zero alpha, and both buttons start hidden. The item row is
        /// added to the stack before the interact row, which is wrapped in a UIElementWrapper.
        /// </summary>
        public ActionContextDisplay(PixFont font, PixColor labelColor, PixColor textColor, EActionContextDisplayType displayType)
        {
            desiredVisible = Visible = false;
            Alpha = 0;
            HorizontalStack actionContainer = new HorizontalStack();
            Children.Add(actionContainer);
            itemDisplay = new HorizontalStack();
            // A display type not listed here adds no label, so the row holds only its text block.
            switch (displayType)
            {
                case EActionContextDisplayType.Keyboard:
                    itemDisplay.Children.Add(new TextBlock() { Text = "[z] ", Font = font, TextColor = labelColor });
                    break;
                case EActionContextDisplayType.GamePad:
                    itemDisplay.Children.Add(new ImageElement() { Image = PixGame.InputManager.GetInputImage("Item"), HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = 5f });
                    break;
                case EActionContextDisplayType.Touch:
                    itemDisplay.Children.Add(new TextBlock() { Text = "[Item] ", Font = font, TextColor = labelColor });
                    break;
            }
            itemText = new TextBlock() { Font = font, TextColor = textColor, HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = 5f };
            itemDisplay.Children.Add(itemText);
            itemDisplay.HorizontalPadding = TextTouchButton.DefaultTextHorizontalPadding;
            itemDisplay.VerticalPadding = TextTouchButton.DefaultTextVerticalPadding;
            // The button name "Item" matches the name used to look up the gamepad image above.
            itemButton = new BorderedTouchButton("Item", itemDisplay);
            itemButton.VerticalAlignment = EVerticalAlignment.Center;
            actionContainer.Children.Add(itemButton);
            itemButton.Visible = false;
            UIElementWrapper interactContainer = new UIElementWrapper();
            Children.Add(interactContainer);
            interactDisplay = new HorizontalStack();
            switch (displayType)
            {
                case EActionContextDisplayType.Keyboard:
                    interactDisplay.Children.Add(new TextBlock() { Text = "[x] ", Font = font, TextColor = labelColor });
                    break;
                case EActionContextDisplayType.GamePad:
                    interactDisplay.Children.Add(new ImageElement() { Image = PixGame.InputManager.GetInputImage("Interact"), HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = 5f });
                    break;
                case EActionContextDisplayType.Touch:
                    interactDisplay.Children.Add(new TextBlock() { Text = "[Interact] ", Font = font, TextColor = labelColor });
                    break;
            }
            interactText = new TextBlock() { Font = font, TextColor = textColor, HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, HorizontalPadding = 5f };
            interactDisplay.Children.Add(interactText);
            interactDisplay.HorizontalPadding = TextTouchButton.DefaultTextHorizontalPadding;
            interactDisplay.VerticalPadding = TextTouchButton.DefaultTextVerticalPadding;
            interactButton = new BorderedTouchButton("Interact", interactDisplay);
            interactButton.VerticalAlignment = EVerticalAlignment.Center;
            interactContainer.Child = interactButton;
            interactButton.Visible = false;
        }


        /// <summary>
        /// Either argument may be null, which hides that row. The body runs only when
        /// PixUtil.CompareTo finds a difference in at least one of the two texts, so repeated calls
        /// with unchanged text do nothing.
        /// </summary>
        public void SetText(StringBuilder interact, StringBuilder item)
        {
            if (!PixUtil.CompareTo(interact, interactText.Text) || !PixUtil.CompareTo(item, itemText.Text))
            {
                // Both buttons have their pressed state cleared whenever either text changes, even
                // if only one row changed.
                interactButton.ClearPressed();
                itemButton.ClearPressed();
                interactText.Text = interact == null ? null : interact.ToString();
                itemText.Text = item == null ? null : item.ToString();
                interactButton.Visible = !string.IsNullOrEmpty(interactText.Text);
                itemButton.Visible = !string.IsNullOrEmpty(itemText.Text);
                // The panel is wanted when at least one row has text. For example, interact "Open"
                // with a null item shows the panel with only the interact row.
                desiredVisible = interactButton.Visible || itemButton.Visible;
                if (desiredVisible)
                {
                    // Alpha is reset to 1 and drawing is suppressed only on the change from hidden
                    // to visible. A text change while the panel is already visible draws at once.
                    if (!Visible)
                    {
                        Alpha = 1f;
                        suppressFrames = 2;
                        Visible = true;
                    }
                }
                else
                {
                    Visible = false;
                }
                // Any change here alters which rows show or how wide they are, so a layout pass is
                // requested in both branches.
                PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
            }
        }




        /// <summary>
        /// While suppressFrames is positive, each call counts it down and draws nothing. With the
        /// value 2 set by SetText, the third call after showing is the first that draws the
        /// children.
        /// </summary>
        protected override void DrawContents()
        {
            if (suppressFrames > 0)
            {
                suppressFrames--;
            }
            else {base.DrawContents();}
        }
    }
}
