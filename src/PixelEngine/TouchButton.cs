/*
 * Turns touch events into a button state that is refreshed once per frame. HandleTouch marks the
 * button as touched, runs repeat clicks and reports Name to the input manager. Update compares
 * Pressed with the last frame to raise PressedChanged, then clears the per-frame flags, so a
 * non-toggle button stays Pressed only while touches keep arriving. Toggle buttons keep Pressed
 * across frames and flip it on release. Buttons sharing a ToggleGroup name are kept mutually
 * exclusive through one static dictionary, which InitializeToggleGroups must create before any
 * group is used.
 */
using System;
using System.Collections.Generic;

namespace PixelEngine
{
    public class TouchButton : UIElementWrapper
    {
        // button activated by a keyboard command
        public string Name { get; set; }

        // state
        public bool Pressed { get; private set; }

        // action invoked when button is pressed
        public Action PressAction { get; set; }

        // action invoked when button is released
        public Action ReleaseAction { get; set; }

        // Allow multiple touches (ignore return values)
        public bool AllowMultiTouch { get; set; }

        // Properties to repeat after delay when held
        public bool DoRepeat { get; set; }
        public float InitialDelay { get; set; }
        public float RepeatDelay { get; set; }

        // flags for toggling behavior
        public bool IsToggleButton { get; set; }
        public bool CanUnToggleInGroup { get; set; }

        // Click sound on button click
        public string ClickSound { get; set; }

        // Button to toggle when this one is released
        public string ToggleGroup
        {
            get { return toggleGroup; }
            set
            {
                // Leaving a group removes the button from that group's list. Assigning the same
                // name again removes it and adds it back, so the list never holds it twice.
                if (toggleGroup != null)
                    ToggleGroups[toggleGroup].Remove(this);
                toggleGroup = value;
                if (toggleGroup == null)
                    return;
                if (!ToggleGroups.ContainsKey(toggleGroup))
                {
                    ToggleGroups[toggleGroup] = new List<TouchButton>();
                }
                ToggleGroups[toggleGroup].Add(this);
            }
        }
        private string toggleGroup;

        public static void InitializeToggleGroups()
        {
            ToggleGroups = new Dictionary<string, List<TouchButton>>();
        }

        // Toggle buttons within the button group
        public static List<TouchButton> GetToggleGroup(string name)
        {
            // An unknown group name throws KeyNotFoundException from the dictionary indexer.
            return ToggleGroups[name];
        }

        public static TouchButton GetToggledInGroup(string name)
        {
            foreach(TouchButton button in GetToggleGroup(name))
            {
                // Returns the first pressed member in list order, or null when none is pressed.
                if (button.Pressed)
                    return button;
            }
            return null;
        }

        public static void SetToggledInGroup(string groupName, string buttonName)
        {
            foreach (TouchButton button in GetToggleGroup(groupName))
            {
                // Only the first button with a matching Name is pressed; with no match nothing
                // changes.
                if (button.Name == buttonName)
                {
                    button.SetPressed(true);
                    return;
                }
            }
        }

        public static void ClearToggleGroup(string groupName)
        {
            // Empties the member list but keeps the key, and the removed buttons still carry the
            // group name.
            if (ToggleGroups.ContainsKey(groupName))
                GetToggleGroup(groupName).Clear();
        }

        private static Dictionary<string, List<TouchButton>> ToggleGroups;

        public TouchButton(string name)
        {
            Name = name;
            DoRepeat = false;
            InitialDelay = 0.5f;
            RepeatDelay = 0.1f;
            AllowMultiTouch = false;
        }

        public void SetPressed(bool pressed)
        {
            SetPressed(pressed, false);
        }

        public void SetPressed(bool pressed, bool suppressChange)
        {
            Pressed = pressed;
            // Pressed is the visible state, while isPressed records that the button was touched
            // since the last Update.
            isPressed = pressed;
            if (suppressChange)
            {
                // Making lastPressed equal the new state hides the change from the next Update, so
                // PressedChanged is not raised.
                lastPressed = Pressed;
            }

            if (Pressed && IsToggleButton && ToggleGroup != null)
            {
                // The other members are cleared directly and get their own PressedChanged on their
                // next Update.
                foreach (TouchButton button in ToggleGroups[ToggleGroup])
                {
                    if (button != this)
                        button.Pressed = false;
                }
            }
        }

        public void ClearPressed()
        {
            // Without gotInitialPress, later Moved, Held and Released touches are ignored until a
            // fresh press.
            gotInitialPress = false;
        }

        public override bool HandleTouch(PixTouch touch)
        {

            // PressAction runs on every Pressed touch, before the state below is updated.
            if (touch.TouchState == EPixTouchState.Pressed)
            {
                if (PressAction != null)
                    PressAction.Invoke();
            }

            if (touch.TouchState == EPixTouchState.Invalid)
            {
                gotInitialPress = false;
            }

            if (touch.TouchState == EPixTouchState.Pressed ||
                (gotInitialPress && (touch.TouchState == EPixTouchState.Moved || touch.TouchState == EPixTouchState.Held)))
            {
                // cancel any release action
                Touched();
                isPressed = true;
                if (!IsToggleButton)
                    Pressed = true;
                if (touch.TouchState == EPixTouchState.Pressed)
                {
                    gotInitialPress = true;
                }
            }
            else if (touch.TouchState == EPixTouchState.Released)
            {
                if (gotInitialPress)
                {
                    if (IsToggleButton)
                    {
                        // In a group, a pressed button can be unpressed by a tap only when
                        // CanUnToggleInGroup is set; otherwise it stays on.
                        if (ToggleGroup == null || CanUnToggleInGroup || !Pressed)
                        {
                            Pressed = !Pressed;
                        }
                        if (Pressed)
                        {
                            gotInitialPress = true;
                            if (ToggleGroup != null)
                            {
                                foreach (TouchButton button in ToggleGroups[ToggleGroup])
                                {
                                    if (button != this)
                                        button.Pressed = false;
                                }
                            }
                        }
                    }

                    WasReleased();
                    WasClicked();
                }
            }

            // Returns true, marking the touch as handled, unless AllowMultiTouch is set.
            return !AllowMultiTouch;
        }

        public override bool HandleGesture(PixGesture gesture)
        {
            return base.HandleGesture(gesture) || !AllowMultiTouch;
        }


        protected virtual void Touched()
        {
            // Example with the default delays and 0.2 s frames: the timer reaches 0.6 on the third
            // call and fires the first repeat with 0.1 left over. The next call reaches 0.3, past
            // RepeatDelay 0.1, and fires again with 0.2 left. At most one repeat click fires per
            // call, and that call skips AddPressed.
            if (DoRepeat)
            {
                secondsSinceRepeat += PixGame.Instance.SecondsElapsed;

                if (inInitialRepeat)
                {
                    if (secondsSinceRepeat > InitialDelay)
                    {
                        secondsSinceRepeat -= InitialDelay;
                        inInitialRepeat = false;
                        WasClicked();
                        return;
                    }
                }
                else
                {
                    if (secondsSinceRepeat > RepeatDelay)
                    {
                        secondsSinceRepeat -= RepeatDelay;
                        WasClicked();
                        return;
                    }
                }
            }

            if (Name != null)
                PixGame.InputManager.AddPressed(Name);
        }

        protected virtual void WasClicked()
        {
            if (ClickSound != null)
                PixGame.Instance.PlaySound(ClickSound);
        }

        protected virtual void WasReleased()
        {
            if (ReleaseAction != null)
                ReleaseAction.Invoke();
        }

        protected virtual void PressedChanged()
        {
        }


        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // PressedChanged runs only when Pressed differs from the value stored at the end of
            // the previous Update.
            if (Pressed != lastPressed)
                PressedChanged();
            // A frame with no press-type touch drops the initial press, so a later Released is not
            // treated as a click.
            if (!isPressed)
                gotInitialPress = false;
            // Repeat timing starts again from the initial delay whenever the button is not
            // pressed.
            if (!Pressed && DoRepeat)
            {
                secondsSinceRepeat = 0;
                inInitialRepeat = true;
            }
            lastPressed = Pressed;
            // Non-toggle buttons go back to unpressed every frame and are set again by the next
            // touch.
            if (!IsToggleButton)
                Pressed = false;
            isPressed = false;
        }


        protected override void DrawContents()
        {
            base.DrawContents();
        }

        // Private members
        protected bool gotInitialPress;
        private bool lastPressed;
        private bool isPressed;
        private bool inInitialRepeat;
        private float secondsSinceRepeat;
    }
}
