/*
 * Lays out an editor screen from nested docks and stacks, lets callers place panels in eight fixed
 * slots, mirrors the left and right columns on a saved preference, fades a short info message, and
 * switches the whole panel set to a minimized view and back. The outer dock holds the info text
 * and a wrapper whose single child is either the main dock with every panel or a dock holding only
 * the UIToggle button. Each visible change sets NeedLayoutUpdate so the layout is recomputed.
 * ToolTouchButton is the button used here; a click can post its text through the current
 * EditorGameState's SetInfoText and play a sound.
 */
using System;
using RalraLix.IO;

namespace PixelEngine
{
    public class EditorGameState : PopupGameState
    {
        /// <summary>
        /// Each panel property holds the latest panel made by its Add method and stays null until
        /// that method is called; DoUISwap relies on that null for the two center side panels.
        /// </summary>
        public EditorPanel UpperLeftPanel { get; private set; }
        public EditorPanel CenterLeftPanel { get; private set; }
        public EditorPanel LowerLeftPanel { get; private set; }
        public EditorPanel UpperRightPanel { get; private set; }
        public EditorPanel CenterRightPanel { get; private set; }
        public EditorPanel LowerRightPanel { get; private set; }
        public EditorPanel UpperCenterPanel { get; private set; }
        public EditorPanel LowerCenterPanel { get; private set; }

        public static float UIBackgroundAlpha = 0.6f;

        protected Dock outerDock;
        /// <summary>
        /// Holds one child at a time, mainDock or minimizedDock, and Update swaps between them;
        /// infoText sits outside this wrapper, so it stays visible in both views.
        /// </summary>
        private UIElementWrapper uiWrapper;
        protected Dock mainDock;
        private Dock minimizedDock;

        /// <summary>
        /// These columns stack the upper and lower side panels top to bottom, and DoUISwap moves
        /// each stack and its children to the opposite edge.
        /// </summary>
        private VerticalStack leftStack;
        private VerticalStack rightStack;

        private TextBlock infoText;

        public EditorGameState() : base() 
        {
            outerDock = new Dock(); 
            Element = outerDock;

            infoText = new TextBlock();
            infoText.HorizontalAlignment = EHorizontalAlignment.Center;
            infoText.VerticalAlignment = EVerticalAlignment.Top;
            infoText.VerticalPadding = PixUI.DefaultScale * 4;
            // Stays hidden until SetInfoText shows it; Update then fades it out and hides it
            // again.
            infoText.Visible = false;
            outerDock.Children.Add(infoText);

            uiWrapper = new UIElementWrapper()
            {
                HorizontalAlignment= EHorizontalAlignment.Stretch, 
                VerticalAlignment = EVerticalAlignment.Stretch
            };
            outerDock.Children.Add(uiWrapper);

            mainDock = new Dock();
            uiWrapper.Child = mainDock;

            // Shown in place of mainDock while the UI is minimized; its only content is the button
            // that brings the full UI back.
            minimizedDock = new Dock();
            UIElementWrapper minimizeButtonWrapper = new UIElementWrapper() 
            { 
                HorizontalAlignment= EHorizontalAlignment.Right, 
                VerticalAlignment= EVerticalAlignment.Center 
            };
            minimizedDock.Children.Add(minimizeButtonWrapper);
            // The name UIToggle is the one Update polls with WasClicked to switch views.
            minimizeButtonWrapper.Child = new ToolTouchButton("UIToggle", "MinimizeUI")
            {
                HorizontalPadding = PixUI.DefaultScale * 3,
                VerticalPadding = PixUI.DefaultScale * 5
            };

            leftStack = new VerticalStack() { HorizontalAlignment = EHorizontalAlignment.Left, VerticalAlignment = EVerticalAlignment.Stretch };
            mainDock.Children.Add(leftStack);

            rightStack = new VerticalStack() { HorizontalAlignment = EHorizontalAlignment.Right, VerticalAlignment = EVerticalAlignment.Stretch };
            mainDock.Children.Add(rightStack);

        }

        public bool SwapUILeftToRight 
        { 
            get 
            { 
                // A missing key reads as false, so with no saved preference the left stack stays
                // on the left.
                return PixSaveState.HasKey("SwapUILeftToRight") && PixSaveState.GetBool("SwapUILeftToRight"); 
            } 
            set 
            { 
                // The value is stored before DoUISwap runs because DoUISwap reads this property
                // back from the save state.
                PixSaveState.SetBool("SwapUILeftToRight", value); 
                DoUISwap();
            } 
        }

        public override void Start()
        {
            base.Start();
            // Re-applies the saved side preference on start, covering whichever panels have been
            // added by then.
            DoUISwap();
        }

        public void AddUpperLeftPanel(UIElement child)
        {
            // Calling an Add method again adds a second panel: the earlier one stays in its
            // container, and only the property moves to the new one.
            UpperLeftPanel = new EditorPanel()
            {
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Left
            };
            leftStack.Children.Add(UpperLeftPanel);
        }

        public void AddCenterLeftPanel(UIElement child)
        {
            CenterLeftPanel = new EditorPanel()
            {
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Left,
                VerticalAlignment = EVerticalAlignment.Center
            };
            // The center side panels go straight into mainDock rather than into a stack, so they
            // sit apart from the stacked panels, and DoUISwap aligns them on their own.
            mainDock.Children.Add(CenterLeftPanel);
        }

        public void AddLowerLeftPanel(UIElement child)
        {
            LowerLeftPanel = new EditorPanel()
            {
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Left,
                VerticalAlignment = EVerticalAlignment.Bottom, 
                Greedy = true
            };
            leftStack.Children.Add(LowerLeftPanel);
        }

        public void AddUpperRightPanel(UIElement child)
        {
            UpperRightPanel = new EditorPanel()
            {
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Right,
                VerticalAlignment = EVerticalAlignment.Top
            };
            rightStack.Children.Add(UpperRightPanel);
        }

        public void AddCenterRightPanel(UIElement child)
        {
            CenterRightPanel = new EditorPanel()
            {
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Right,
                VerticalAlignment = EVerticalAlignment.Center,
            };
            mainDock.Children.Add(CenterRightPanel);
        }

        public void AddLowerRightPanel(UIElement child)
        {
            LowerRightPanel = new EditorPanel()
            {
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Right,
                VerticalAlignment = EVerticalAlignment.Bottom, 
                Greedy = true
            };
            rightStack.Children.Add(LowerRightPanel);
        }

        public void AddUpperCenterPanel(UIElement child)
        {
            UpperCenterPanel = new EditorPanel()
            { 
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalAlignment = EVerticalAlignment.Top
            };
            mainDock.Children.Add(UpperCenterPanel);
        }

        public void AddLowerCenterPanel(UIElement child)
        {
            LowerCenterPanel = new EditorPanel()
            {
                Child = child,
                HorizontalAlignment = EHorizontalAlignment.Center,
                VerticalAlignment = EVerticalAlignment.Bottom
            };
            mainDock.Children.Add(LowerCenterPanel);
        }

        public virtual void DoUISwap()
        {
            // Alignments come from the preference on every call instead of being flipped, so
            // repeated calls give the same result: with the flag true, leftStack and its children
            // go Right and rightStack and its children go Left.
            leftStack.HorizontalAlignment = SwapUILeftToRight ? EHorizontalAlignment.Right : EHorizontalAlignment.Left;
            foreach (UIElement uiElement in leftStack.Children)
            {
                // Children are realigned as well because each panel keeps the horizontal alignment
                // it was given when added.
                uiElement.HorizontalAlignment = leftStack.HorizontalAlignment;
            }
            rightStack.HorizontalAlignment = SwapUILeftToRight ? EHorizontalAlignment.Left : EHorizontalAlignment.Right;
            foreach (UIElement uiElement in rightStack.Children)
            {
                uiElement.HorizontalAlignment = rightStack.HorizontalAlignment;
            }
            // The restore button follows the right-hand column, so it sits on the left when the
            // sides are swapped.
            minimizedDock.HorizontalAlignment = SwapUILeftToRight ? EHorizontalAlignment.Left : EHorizontalAlignment.Right;

            // Center panels are optional and sit outside the stacks, which is why they are
            // null-checked here.
            if (CenterLeftPanel != null)
            {
                CenterLeftPanel.HorizontalAlignment = leftStack.HorizontalAlignment;
            }
            if (CenterRightPanel != null)
            {
                CenterRightPanel.HorizontalAlignment = rightStack.HorizontalAlignment;
            }
            // Changing alignments does not move elements by itself; this flag asks the UI to run
            // layout again.
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        public void SetInfoText(string text)
        {
            infoText.Text = text;
            // Resetting to White restarts the fade at White's alpha each time a new message is
            // shown.
            infoText.TextColor = PixColor.White;
            infoText.Visible = true;
            PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (infoText.Visible)
            {
                // Math.Ceiling makes the step at least 1 for any positive frame time, so the text
                // always fades; at 60 frames a second, 200 × 0.0167 ≈ 3.3 rounds up to 4 per
                // frame.
                float alphaChange = (float) Math.Ceiling(200 * secondsElapsed);
                int newAlpha = infoText.TextColor.A - (int)alphaChange;
                // The text is hidden only once alpha would drop below zero; a result of exactly
                // zero stays visible for one more frame.
                if (newAlpha < 0)
                {
                    infoText.Visible = false;
                }
                else
                {
                    infoText.TextColor = new PixColor(infoText.TextColor.R, infoText.TextColor.G, infoText.TextColor.B, newAlpha);
                }
            }

            // Toggling is skipped while any popup is open, so a UIToggle click at that time does
            // not collapse the editor behind the popup.
            if (PopupCount == 0 && PixGame.InputManager.WasClicked("UIToggle"))
            {
                // Compares by reference to tell which dock is shown now.
                if (uiWrapper.Child == minimizedDock)
                {
                    uiWrapper.Child = mainDock;
                }
                else
                {
                    uiWrapper.Child = minimizedDock;
                }
                PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
            }
        }
    }

    public class ToolTouchButton : ImageTouchButton
    {
        public string ToolText { get; set; }
        public string ToolUnToggleText { get; set; }
        public bool PlaySound { get; set; }

        public ToolTouchButton(string imageName) : this(null, imageName) { }

        /// <summary>
        /// A null imageName passes a null image instead of looking one up; the last base argument
        /// is true only for the N3DS store type, which also selects the Button20x20 nine-patches
        /// below.
        /// </summary>
        public ToolTouchButton(string name, string imageName) : base(name, imageName == null ? null : PixGame.Instance.GetImage(imageName), AppStore.StoreType == EAppStore.N3DS)
        {
            if (AppStore.StoreType == EAppStore.N3DS)
            {
                PressedNinePatch = PixGame.Instance.GetImage("Button20x20Pressed");
                UnpressedNinePatch = PixGame.Instance.GetImage("Button20x20Unpressed");
            }
            else
            {
                PressedNinePatch = PixGame.Instance.GetImage("ButtonPressed");
                UnpressedNinePatch = PixGame.Instance.GetImage("ButtonUnpressed");
            }
            // Sound is on by default, and callers can turn it off through PlaySound.
            PlaySound = true;
        }

        protected override void PressedChanged()
        {
            base.PressedChanged();
        }

        protected override void WasClicked()
        {
            base.WasClicked();
            // With no ToolText nothing is shown. Pressed is read after base.WasClicked has run,
            // and ToolUnToggleText is used only when it is set and the button is not pressed.
            if (!string.IsNullOrEmpty(ToolText))
            {
                if (Pressed || string.IsNullOrEmpty(ToolUnToggleText))
                {
                    ((PixGame.Instance.CurrentGameState) as EditorGameState).SetInfoText(ToolText);
                }
                else
                {
                    ((PixGame.Instance.CurrentGameState) as EditorGameState).SetInfoText(ToolUnToggleText);
                }
            }
            if (PlaySound)
            {
                PixGame.Instance.PlaySound("MenuSelect");
            }
        }

        protected override void GetContentSize(out float width, out float height)
        {
            base.GetContentSize(out width, out height);
        }
    }

}
