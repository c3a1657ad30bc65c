/*
 * Wraps a GameMenuItem in a UI element. The base constructor links the item back to its button,
 * and MenuTextButton fills the wrapper with a text touch button whose release calls the menu's
 * DoSelect for that item. SetColor does nothing in the base class and recolors the text in
 * MenuTextButton.
 */
namespace PixelEngine
{
    public class GameMenuButton : UIElementWrapper
    {
        public GameMenu Menu { get; private set; }

        public GameMenuItem MenuItem { get; private set; }

        /// <summary>
        /// MenuTextButton reads these statics when each button is built, so changing them affects
        /// only buttons created afterwards.
        /// </summary>
        public static PixImage UnpressedNinePatch = PixUI.DefaultUnpressedNinePatch;
        public static PixImage PressedNinePatch = PixUI.DefaultPressedNinePatch;

        public GameMenuButton(GameMenu menu, GameMenuItem item)
        {
            this.Menu = menu;
            MenuItem = item;
            item.UIElement = this;
            this.VerticalAlignment = EVerticalAlignment.Center;
            this.HorizontalAlignment = EHorizontalAlignment.Stretch;
        }

        public virtual void SetColor(PixColor color)
        {

        }
    }

    public class MenuTextButton : GameMenuButton
    {
        public MenuTextButton(GameMenu menu, GameMenuItem item) : base(menu, item)
        {
            // Uses the game's default font when the item has none.
            PixFont font = item.Font != null ? item.Font : PixGame.Instance.DefaultFont;

            this.Child = new TextTouchButton("Blah", item.Name)
            {
                Font = font,
                ReleaseAction = OnClick,
                VerticalAlignment = EVerticalAlignment.Center,
                HorizontalAlignment = EHorizontalAlignment.Stretch,
                VerticalPadding = 0,
                HorizontalPadding = PixGame.PixelScale * 2,
                PressedNinePatch = PressedNinePatch,
                UnpressedNinePatch = UnpressedNinePatch
            };
        }

        public override void SetColor(PixColor color)
        {
            (Child as TextTouchButton).TextColor = color;
        }

        private void OnClick()
        {
            Menu.DoSelect(MenuItem);
        }
    }
}
