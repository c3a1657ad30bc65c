using System;

namespace PixelEngine
{
    /// <summary>
    /// A popup box: a nine-patch frame around some contents and a row of buttons under them, one
    /// per DialogInput. Each input is answered from its button or from its keys and gamepad
    /// buttons, while the dialog is the UI's input element.
    /// </summary>
    public class InputDialog : NinePatch
    {
        private DialogInput[] inputs;
        private DialogButton[] buttons;
        private UIElementWrapper paddingWrapper;
        private VerticalStack stack;
        private HorizontalStack buttonStack;
        private PixImage pressedNinePatch;
        private PixImage unpressedNinePatch;

        /// <summary>
        /// Closes the dialog; run after an input marked CloseOnInput. PopupGameState sets it to
        /// its ClosePopup.
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// Space between the frame and the contents at the sides, and between the buttons.
        /// </summary>
        public float ContentsHorizontalPadding
        {
            get { return paddingWrapper.HorizontalPadding; }
            set
            {
                paddingWrapper.HorizontalPadding = value;
                buttonStack.ChildSpacing = value / 2;
                ContentsChanged();
            }
        }

        /// <summary>
        /// Space between the frame and the contents above and below, and between the contents
        /// and the buttons.
        /// </summary>
        public float ContentsVerticalPadding
        {
            get { return paddingWrapper.VerticalPadding; }
            set
            {
                paddingWrapper.VerticalPadding = value;
                stack.ChildSpacing = value;
                ContentsChanged();
            }
        }

        /// <summary>
        /// The buttons' frame while pressed.
        /// </summary>
        public PixImage PressedNinePatch
        {
            get { return pressedNinePatch; }
            set
            {
                pressedNinePatch = value;
                foreach (DialogButton button in buttons)
                    button.PressedNinePatch = value;
            }
        }

        /// <summary>
        /// The buttons' frame while up.
        /// </summary>
        public PixImage UnpressedNinePatch
        {
            get { return unpressedNinePatch; }
            set
            {
                unpressedNinePatch = value;
                foreach (DialogButton button in buttons)
                    button.UnpressedNinePatch = value;
            }
        }

        /// <summary>
        /// Builds the dialog, centred in the area it is given. The buttons use the UI's default
        /// frames until others are set.
        /// </summary>
        public InputDialog(PixImage ninePatch, UIElement contents, DialogInput[] inputs) : base(ninePatch)
        {
            this.inputs = inputs;
            HorizontalAlignment = EHorizontalAlignment.Center;
            VerticalAlignment = EVerticalAlignment.Center;

            stack = new VerticalStack();
            if (contents != null)
                stack.Children.Add(contents);

            buttonStack = new HorizontalStack() { HorizontalAlignment = EHorizontalAlignment.Center };
            buttons = new DialogButton[inputs.Length];
            for (int i = 0; i < inputs.Length; i++)
            {
                buttons[i] = new DialogButton(inputs[i].ButtonName, inputs[i].Text) { VerticalAlignment = EVerticalAlignment.Center };
                buttonStack.Children.Add(buttons[i]);
            }
            if (inputs.Length > 0)
                stack.Children.Add(buttonStack);

            paddingWrapper = new UIElementWrapper()
            {
                HorizontalAlignment = EHorizontalAlignment.Stretch,
                VerticalAlignment = EVerticalAlignment.Stretch,
                Child = stack
            };
            Child = paddingWrapper;

            pressedNinePatch = PixUI.DefaultPressedNinePatch;
            unpressedNinePatch = PixUI.DefaultUnpressedNinePatch;
        }

        /// <summary>
        /// Answers the first input given this frame: runs its Action, then CloseAction if it
        /// closes the dialog. An input that waits for release only counts a press made while the
        /// dialog was listening, so the press that opened the dialog does not answer it.
        /// </summary>
        public override void HandleInput(PixInputManager inputManager)
        {
            base.HandleInput(inputManager);

            foreach (DialogInput input in inputs)
            {
                bool given = input.WaitForRelease
                    ? inputManager.WasClicked(input.ButtonName, input)
                    : inputManager.WasPressed(input.ButtonName);

                if (given)
                {
                    if (input.Action != null)
                        input.Action();
                    if (input.CloseOnInput && CloseAction != null)
                        CloseAction();
                    return;
                }
            }
        }
    }
}
