using System;
using System.Collections.Generic;
using System.Collections;

namespace PixelEngine
{
    /// <summary>
    /// Offers easy prompting for injection of a popup or modal dialog into the flow of the game
    /// </summary>
    public class PopupGameState : UIGameState
    {
        /// <summary>
        /// The element wrapper sits at the bottom of the dock. Popups are added after it, so they
        /// are drawn over it and take input first.
        /// </summary>
        private UIElementWrapper elementWrapper;
        private Dock dock;
        /// <summary>
        /// Wrappers of the open popups, most recent on top. ClosePopup always removes the top one.
        /// </summary>
        private Stack<UIElement> popups = new Stack<UIElement>();

        private PixImage popupNinePatch;

        /// <summary>
        /// The background shading color that the popup sits on top of
        /// </summary>
        public PixColor PopupBackgroundColor { get; set; }

        /// <summary>
        /// The default color of text in popups
        /// </summary>
        public PixColor PopupTextColor { get; set; }

        /// <summary>
        /// The horizontal padding between a popup's edge and its contents
        /// </summary>
        public float PopupHorizontalPadding { get; set; }

        /// <summary>
        /// The vertical padding between a popup's edge and its contents
        /// </summary>
        public float PopupVerticalPadding { get; set; }

        /// <summary>
        /// The number of popups currently showing
        /// </summary>
        public int PopupCount { get { return popups.Count; } }

        public PixImage PressedNinePatch { get; set; }
        public PixImage UnpressedNinePatch { get; set; }
        /// <summary>
        /// Black at 75% opacity, shading whatever lies under a popup.
        /// </summary>
        public static PixColor DefaultPopupBackgroundColor = new PixColor(0f, 0f, 0f, 0.75f);
        /// <summary>
        /// Shares the PixUI default image. Changing that image changes every popup that uses this
        /// default.
        /// </summary>
        public static PixImage DefaultPopupNinePatch = PixUI.DefaultUnpressedNinePatch;

        private Dock secondaryDock;

        /// <summary>
        /// Allow popups to be displayed in the secondary UI element? See PixGame.Instance for what this is, and how it is used
        /// </summary>
        public bool ShowPopupsInSecondaryUI { get; set; }

        /// <summary>
        /// The main ui element for this game state
        /// </summary>
        public override UIElement Element
        {
            // Element is stored inside the wrapper, which is set up in the constructor. The
            // base-class constructor is not given an element, so the wrapper exists before any
            // subclass sets Element.
            get => elementWrapper.Child;
            protected set
            {
                elementWrapper.Child = value;
                UserInterface.NeedLayoutUpdate = true;
            }
        }

        UIElementWrapper secondaryElementWrapper;

        /// <summary>
        /// The main ui element for this game state that goes into the secondary ui. See PixGame.Instance for what this is, and how it is used
        /// </summary>
        public UIElement SecondaryElement
        {
            get => secondaryElementWrapper.Child;
            // The secondary dock and wrapper are built lazily. Start only installs them in the
            // secondary UI if they exist when Start runs.
            protected set
            {
                if (secondaryDock == null)
                {
                    secondaryDock = new Dock();
                    secondaryElementWrapper = new UIElementWrapper()
                    { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
                    secondaryDock.Children.Add(secondaryElementWrapper);
                }
                secondaryElementWrapper.Child = value;

                UserInterface.NeedLayoutUpdate = true;
            }

        }

        /// <summary>
        /// Create a PopupGameState, with the default background
        /// </summary>
        public PopupGameState()
            : this(DefaultPopupNinePatch)
        {
        }

        /// <summary>
        /// Create a PopupGameState
        /// </summary>
        /// <param name="popupNinePatch">the ninepatc hto use for the popup background</param>
        public PopupGameState(PixImage popupNinePatch)
        {
            this.popupNinePatch = popupNinePatch;
            PressedNinePatch = PixUI.DefaultPressedNinePatch;
            UnpressedNinePatch = PixUI.DefaultUnpressedNinePatch;
            // The padding is half the nine-patch width plus 5 UI-scale units on each side. For
            // example, a 16 px patch at DefaultScale 2 gives 8 + 10 = 18. Both paddings use Width.
            PopupHorizontalPadding = popupNinePatch.Width / 2 + PixUI.DefaultScale * 5;
            PopupVerticalPadding = popupNinePatch.Width / 2 + PixUI.DefaultScale * 5;
            PopupBackgroundColor = DefaultPopupBackgroundColor;
            PopupTextColor = PixColor.White;

            dock = new Dock();
            elementWrapper = new UIElementWrapper()
            { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
            dock.Children.Add(elementWrapper);
        }

        public override void Start()
        {
            // base.Start first installs the wrapped element as root and pushes it for input. The
            // root is then replaced by the dock that holds it, which keeps popups inside this
            // state's tree.
            base.Start();

            if (dock != null)
            {
                UserInterface.RootUIElement = dock;
            }

            if (secondaryDock != null)
            {
                // The secondary root is saved so that Stop can restore it. Stop pops once,
                // matching the one push made here.
                previousSecondaryRoot = PixGame.Instance.SecondaryUI.RootUIElement;
                PixGame.Instance.SecondaryUI.RootUIElement = secondaryDock;
                PixGame.Instance.SecondaryUI.PushActiveInputElement(secondaryDock);
            }
        }

        UIElement previousSecondaryRoot;

        public override void Stop()
        {
            base.Stop();

            if (secondaryDock != null)
            {
                PixGame.Instance.SecondaryUI.RootUIElement = previousSecondaryRoot;
                PixGame.Instance.SecondaryUI.PopActiveInputElement();
            }
        }

        /// <summary>
        /// Creates a popup with just the text and button to continue.
        /// </summary>
        /// <param name="text">the body text of the popup</param>
        public InputDialog ShowContinuePopup(string text)
        {
            return ShowContinuePopup(text, null);
        }

        /// <summary>
        /// Creates a popup with just the text and button to continue.
        /// </summary>
        /// <param name="contents">the body of the popup to display</param>
        public InputDialog ShowContinuePopup(UIElement contents)
        {
            return ShowContinuePopup(contents, null);
        }

        /// <summary>
        /// Creates a popup with just the text and button to continue.
        /// </summary>
        /// <param name="text">the body text of the popup</param>
        /// <param name="continueAction">the action to take when the continue button is pressed</param>
        public InputDialog ShowContinuePopup(string text, Action continueAction)
        {
            // "ContinueOrBack" lets either the continue or the back input dismiss this one-button
            // dialog.
            return ShowPopup(text, new DialogInput() { Text = TR.T("Continue"), ButtonName = "ContinueOrBack", WaitForRelease = true, Action = continueAction, CloseOnInput = true });
        }

        /// <summary>
        /// Creates a popup with just the text and button to continue.
        /// </summary>
        /// <param name="contents">the popup body to display</param>
        /// <param name="continueAction">the action to take when the continue button is pressed</param>
        public InputDialog ShowContinuePopup(UIElement contents, Action continueAction)
        {
            return ShowPopup(contents, new DialogInput() { Text = TR.T("Continue"), ButtonName = "ContinueOrBack", WaitForRelease = true, Action = continueAction, CloseOnInput = true });
        }
        /// <summary>
        /// Creates a popup with just the text and buttons to either confirm or back.
        /// </summary>
        /// <param name="text">the body text of the popup</param>
        /// <param name="confirmAction">the action to take when the confirm button is pressed</param>
        public InputDialog ShowConfirmationPopup(string text, Action confirmAction)
        {
            // Yes runs confirmAction. No only closes. Both close the dialog.
            return ShowPopup(text,
                new DialogInput() { Text = TR.T("Yes"), ButtonName = "Continue", Action = confirmAction, WaitForRelease = true, CloseOnInput = true },
                new DialogInput() { Text = TR.T("No"), ButtonName = "MenuBack", WaitForRelease = true, CloseOnInput = true });
        }

        /// <summary>
        /// Creates a popup with just the text and buttons to either confirm or back.
        /// </summary>
        /// <param name="contents">the body of the popup to display</param>
        /// <param name="confirmAction">the action to take when the confirm button is pressed</param>
        public InputDialog ShowConfirmationPopup(UIElement contents, Action confirmAction)
        {
            return ShowPopup(contents,
                new DialogInput() { Text = TR.T("Yes"), ButtonName = "Continue", Action = confirmAction, WaitForRelease = true, CloseOnInput = true },
                new DialogInput() { Text = TR.T("No"), ButtonName = "MenuBack", WaitForRelease = true, CloseOnInput = true });
        }


        /// <summary>
        /// Creates a popup with just the text and a back button
        /// </summary>
        /// <param name="text">the body text of the popup</param>
        public InputDialog ShowBackPopup(string text)
        {
            return ShowPopup(text, new DialogInput() { Text = TR.T("Back"), ButtonName = "MenuBack", WaitForRelease = true, CloseOnInput = true });
        }

        /// <summary>
        /// Creates a popup with just the text and a back button
        /// </summary>
        /// <param name="contents">the popup body to display</param>
        public InputDialog ShowBackPopup(UIElement contents)
        {
            return ShowPopup(contents, new DialogInput() { Text = TR.T("Back"), ButtonName = "MenuBack", WaitForRelease = true, CloseOnInput = true });
        }

        /// <summary>
        /// Creates a popup with an error message and a continue button
        /// </summary>
        /// <param name="ex">the exception to display</param>
        public virtual InputDialog ShowFileErrorPopup(Exception ex)
        {
            return ShowFileErrorPopup(ex, null);
        }

        /// <summary>
        /// Creates a popup with an error message and a continue button
        /// </summary>
        /// <param name="ex">the exception to display</param>
        /// <param name="completionAction">the action to take when the dialog complete process and closes</param>
        public InputDialog ShowFileErrorPopup(Exception ex, Action completionAction)
        {
            // The exception message is appended after the translated text, indented under a blank
            // line.
            return ShowContinuePopup(TR.T("An error occured while trying to access the file system:") + "\n\n  " + ex.Message, completionAction);
        }

        /// <summary>
        /// Creates a popup with a body text and a bunch of buttons
        /// only use this on its own (not inside a popup window), to create the standard UI button colors on a popup window
        /// </summary>
        /// <param name="text">the text to display</param>
        /// <param name="inputs">the buttons to display on the dialog</param>
        public InputDialog ShowPopup(string text, params DialogInput[] inputs)
        {
            return ShowPopup(new TextBlock(text) { TextColor = PopupTextColor }, inputs);
        }

        /// <summary>
        /// Creates a popup with content element and a bunch of buttons
        /// only use this on its own (not inside a popup window), to create the standard UI button colors on a popup window
        /// </summary>
        /// <param name="element">the content to display</param>
        /// <param name="inputs">the buttons to display on the dialog</param>
        public InputDialog ShowPopup(UIElement element, params DialogInput[] inputs)
        {
            // The dialog closes through ClosePopup, so closing it removes exactly one entry from
            // the popup stack.
            var dialog = new InputDialog(popupNinePatch, element, inputs)
            {
                ContentsHorizontalPadding = PopupHorizontalPadding,
                ContentsVerticalPadding = PopupVerticalPadding,
                PressedNinePatch = PressedNinePatch,
                UnpressedNinePatch = UnpressedNinePatch
            };
            dialog.CloseAction = ClosePopup;

            ShowPopup(dialog);

            return dialog;
        }

        /// <summary>
        /// Creates a popup surrounded by border
        /// </summary>
        /// <param name="contents">the piece to put inside the outline. normally this would be a textblock or a menu</param>
        public void ShowPopupWithOutline(UIElement contents)
        {
            var paddingWrapper = new UIElementWrapper()
            {
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalAlignment = EVerticalAlignment.Center,
                HorizontalPadding = PopupHorizontalPadding,
                VerticalPadding = PopupVerticalPadding,
                Child = contents
            };

            var ninePatch = new NinePatch(popupNinePatch)
            {
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalAlignment = EVerticalAlignment.Center,
                Child = paddingWrapper
            };

            ShowPopup(ninePatch);
        }

        /// <summary>
        /// Shows a popup with the default background color
        /// </summary>
        /// <param name="popup">the popup ui element to display on top of the game</param>
        public void ShowPopup(UIElement popup)
        {
            ShowPopup(popup, PopupBackgroundColor);
        }

        /// <summary>
        /// Shows a popup
        /// </summary>
        /// <param name="popup">the popup ui element to display on top of the game</param>
        /// <param name="backgroundColor">the background color</param>
        public void ShowPopup(UIElement popup, PixColor backgroundColor)
        {
            // Every InputDialog receives this state's padding and button images, overwriting its
            // own. A CloseAction is filled in only if none is set.
            if (popup is InputDialog)
            {
                if ((popup as InputDialog).CloseAction == null)
                {
                    (popup as InputDialog).CloseAction = ClosePopup;
                }
                (popup as InputDialog).ContentsHorizontalPadding = PopupHorizontalPadding;
                (popup as InputDialog).ContentsVerticalPadding = PopupVerticalPadding;
                (popup as InputDialog).PressedNinePatch = PressedNinePatch;
                (popup as InputDialog).UnpressedNinePatch = UnpressedNinePatch;
            }

            // The full-screen wrapper both shades the game behind the popup and is what the stack
            // tracks. The popup itself is the element pushed for input.
            var popupElement = new UIElementWrapper()
            {
                BackgroundColor = backgroundColor,
                HorizontalAlignment = EHorizontalAlignment.Stretch,
                VerticalAlignment = EVerticalAlignment.Stretch,
                Child = popup
            };

            // Showing in the secondary UI needs secondaryDock, which exists only after
            // SecondaryElement has been set.
            if (ShowPopupsInSecondaryUI)
            {
                secondaryDock.Children.Add(popupElement);
                PixGame.Instance.SecondaryUI.PushActiveInputElement(popup);
            }
            else
            {
                dock.Children.Add(popupElement);

                UserInterface.PushActiveInputElement(popup);
            }

            UserInterface.NeedLayoutUpdate = true;

            // ShowPopupsInSecondaryUI must not change while popups are open. ClosePopup decides
            // which dock to remove from using the flag's value at close time.
            popups.Push(popupElement);

            // this should be last after the interface as already been updated
            if (popup is IPopupDialog)
            {
                (popup as IPopupDialog).Opened();
            }
        }

        /// <summary>
        /// Closes all the popups
        /// </summary>
        public void CloseAllPopups()
        {
            // Each ClosePopup call removes one popup, so this ends once the stack is empty.
            while (popups.Count > 0)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Closes the current popup (if any)
        /// </summary>
        public void ClosePopup()
        {
            // Does nothing when no popup is open, so extra close calls have no effect.
            if (popups.Count > 0)
            {
                // make sure the key we used to exit the popup isn't consumed
                PixGame.InputManager.ClearPressed();

                if (ShowPopupsInSecondaryUI)
                {
                    
                    // The input pop and the dock removal mirror the push and add in ShowPopup.
                    PixGame.Instance.SecondaryUI.PopActiveInputElement();
                    secondaryDock.Children.Remove(popups.Pop());
                }
                else
                {
                    UserInterface.PopActiveInputElement();
                    dock.Children.Remove(popups.Pop());
                }

            }
        }


        /// <summary>
        /// Context UI is a popup on a transparent background placed at anchorPoint. A ContextMenu
        /// closes through ClosePopup when exited.
        /// </summary>
        public void ShowContextUI(UIElement uiElement, Microsoft.Xna.Framework.Vector2 anchorPoint)
        {
            if (uiElement is ContextMenu)
            {
                (uiElement as ContextMenu).ExitAction = ClosePopup;
            }

            var contextWrapper = new ContextUIElementWrapper(anchorPoint);

            contextWrapper.Child = uiElement;



            // A transparent background leaves the game visible around the menu.
            ShowPopup(contextWrapper, PixColor.Transparent);
        }

        /// <summary>
        /// Shows context ui with border
        /// </summary>
        /// <param name="contents">the ui to put i nthe borders</param>
        /// <param name="anchorPoint">the point to anchor the element at</param>
        public void ShowContextUIWithOutline(UIElement contents, Microsoft.Xna.Framework.Vector2 anchorPoint)
        {
            if (contents is ContextMenu)
            {
                (contents as ContextMenu).ExitAction = ClosePopup;
            }

            // Unlike ShowPopupWithOutline, no centring is applied, so the outlined box stays at
            // the anchor.
            var paddingWrapper = new UIElementWrapper()
            {
                HorizontalPadding = PopupHorizontalPadding,
                VerticalPadding = PopupVerticalPadding,
                Child = contents,
            };

            var ninePatch = new NinePatch(popupNinePatch)
            {
                Child = paddingWrapper,
            };

            ShowContextUI(ninePatch, anchorPoint);
        }

    }
}
