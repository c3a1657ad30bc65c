/*
 * Turns gamepad state into axis values and button-mapping queries for the input system.
 * GamePadAxis reads one analog value from the input manager's current gamepad state, choosing the
 * left or right stick or trigger by its EGamePad setting. When the analog reading is exactly zero,
 * it can fall back to the D-pad. ButtonMapping groups several buttons so that held, pressed and
 * released queries succeed when any one of them matches, and leaves edge detection to the gamepad
 * manager.
 */
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
    /// <summary>
    /// GamePad/left+right thumbstick axis input.
    /// </summary>
    public class GamePadAxis : IInputAxis
    {
        /// <summary>
        /// EGamePad.One selects the left stick and left trigger; any other value selects the right
        /// stick and right trigger, all read from the same CurrentState.
        /// </summary>
        EGamePad gamePad;
        EGamePadAxis gamePadAxis;
        /// <summary>
        /// When true, D-pad buttons supply a value of -1, 0 or +1 for the LeftRight and UpDown axes
        /// if the analog reading is exactly zero.
        /// </summary>
        bool includeDPad;

        public GamePadAxis(EGamePad gamePad, EGamePadAxis gamePadAxis, bool includeDPad)
        {
            this.gamePad = gamePad;
            this.gamePadAxis = gamePadAxis;
            this.includeDPad = includeDPad;
        }

        public float GetValue(PixInputManager inputManager)
        {
            // XNA's GamePadState gives thumbstick axes in -1..1 and triggers in 0..1; at most one
            // switch case runs, so each += below acts as a plain assignment.
            float result = 0;

            if (gamePad == EGamePad.One)
            {
                switch (gamePadAxis)
                {
                    case EGamePadAxis.LeftRight:
                        result += inputManager.GamePadManager.CurrentState.ThumbSticks.Left.X;
                        break;
                    case EGamePadAxis.UpDown:
                        result += inputManager.GamePadManager.CurrentState.ThumbSticks.Left.Y;
                        break;
                    case EGamePadAxis.Trigger:
                        result += inputManager.GamePadManager.CurrentState.Triggers.Left;
                        break;
                }
            }
            else
            {
                switch (gamePadAxis)
                {
                    case EGamePadAxis.LeftRight:
                        result += inputManager.GamePadManager.CurrentState.ThumbSticks.Right.X;
                        break;
                    case EGamePadAxis.UpDown:
                        result += inputManager.GamePadManager.CurrentState.ThumbSticks.Right.Y;
                        break;
                    case EGamePadAxis.Trigger:
                        result += inputManager.GamePadManager.CurrentState.Triggers.Right;
                        break;
                }
            }

            // The test is for exact zero: a stick resting at 0.3 returns 0.3 and the D-pad is
            // ignored, while a stick at 0 with DPadLeft held gives -1. Holding both opposite
            // directions cancels back to 0, and the Trigger axis never gets a D-pad fallback.
            if (includeDPad && result == 0)
            {
                if (gamePadAxis == EGamePadAxis.LeftRight)
                {
                    if (inputManager.GamePadManager.CurrentState.IsButtonDown(Buttons.DPadLeft))
                    {
                        result--;
                    }
                    if (inputManager.GamePadManager.CurrentState.IsButtonDown(Buttons.DPadRight))
                    {
                        result++;
                    }
                }
                else if (gamePadAxis == EGamePadAxis.UpDown)
                {
                    if (inputManager.GamePadManager.CurrentState.IsButtonDown(Buttons.DPadDown))
                    {
                        result--;
                    }
                    if (inputManager.GamePadManager.CurrentState.IsButtonDown(Buttons.DPadUp))
                    {
                        result++;
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Maps buttons to a mapping.
    /// </summary>
    public class ButtonMapping : InputMappingBase
    {
        Buttons[] buttons;

        /// <summary>
        /// These are the buttons for the mapping.
        /// </summary>
        public Buttons[] Buttons
        {
            get { return this.buttons; }
        }

        /// <summary>
        /// Returns true if any of the buttons are currently being pressed.
        /// </summary>
        public override bool IsDown(PixInputManager inputManager)
        {
            // An empty button array never matches, so IsDown, WasPressed and WasReleased all
            // return false for it.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (inputManager.GamePadManager.IsDown(buttons[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any of the buttons was pressed this frame.
        /// </summary>
        public override bool WasPressed(PixInputManager inputManager)
        {
            // Whether a button was pressed this frame is decided by GamePadManager.WasPressed; the
            // first matching button ends the loop.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (inputManager.GamePadManager.WasPressed(buttons[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any of the buttons was released this frame.
        /// </summary>
        public override bool WasReleased(PixInputManager inputManager)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (inputManager.GamePadManager.WasReleased(buttons[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The buttons passed in will be mapped to this mapping.
        /// </summary>
        public ButtonMapping(params Buttons[] buttons)
        {
            // The array is kept by reference, so if a caller passes an existing array and changes
            // it later, the mapping changes too.
            this.buttons = buttons;
        }

        public override string ToString()
        {
            // This yields text such as "Button Mapping: A;B;", with a semicolon after every
            // button, including the last.
            string buttonList = "Button Mapping: ";
            foreach (Buttons button in buttons)
            {
                buttonList += button.ToString() + ";";
            }
            return buttonList;
        }
    }
}
