using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
    /// <summary>
    /// Keeps one player's gamepad state from one update to the next: the buttons that went down
    /// or came up between them, and the pad's vibration.
    /// </summary>
    public class GamePadManager
    {
        static readonly Buttons[] allButtons = GetSingleButtons();

        GamePadState previousState;
        GamePadState currentState;
        List<Buttons> pressedButtons = new List<Buttons>();
        List<Buttons> releasedButtons = new List<Buttons>();
        PlayerIndex playerIndex;
        ForceFeedbackState forceFeedback;

        /// <summary>
        /// The player whose pad this manager reads.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        /// <summary>
        /// The pad state read by the last Update.
        /// </summary>
        public GamePadState CurrentState
        {
            get { return currentState; }
        }

        /// <summary>
        /// Buttons pressed at this update: those that went down since the last one.
        /// </summary>
        public List<Buttons> PressedButtons
        {
            get { return pressedButtons; }
        }

        /// <summary>
        /// Seconds between repeats of a held button, kept in step with PixInputManager.RepeatDelay.
        /// A held button repeats through its input mapping (InputMappingBase.CheckRepeat), as a
        /// held key does, so the pad reports only fresh presses.
        /// </summary>
        public float RepeatDelay { get; set; }

        /// <summary>
        /// The vibration of this pad.
        /// </summary>
        public ForceFeedbackState ForceFeedback
        {
            get { return forceFeedback; }
        }

        public GamePadManager(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            forceFeedback = new ForceFeedbackState(playerIndex);

            // Buttons already held when the manager is made do not count as pressed at its first
            // update.
            currentState = GamePad.GetState(playerIndex);
        }

        /// <summary>
        /// Reads the pad and works out the pressed and released buttons.
        /// </summary>
        public void Update(float secondsElapsed)
        {
            previousState = currentState;
            currentState = GamePad.GetState(playerIndex);

            pressedButtons.Clear();
            releasedButtons.Clear();

            for (int i = 0; i < allButtons.Length; i++)
            {
                Buttons button = allButtons[i];
                bool down = currentState.IsButtonDown(button);
                bool wasDown = previousState.IsButtonDown(button);

                if (down && !wasDown)
                {
                    pressedButtons.Add(button);
                }
                else if (!down && wasDown)
                {
                    releasedButtons.Add(button);
                }
            }

            forceFeedback.Update(secondsElapsed);
        }

        public bool IsDown(Buttons button)
        {
            return currentState.IsButtonDown(button);
        }

        public bool WasPressed(Buttons button)
        {
            return pressedButtons.Contains(button);
        }

        public bool WasReleased(Buttons button)
        {
            return releasedButtons.Contains(button);
        }

        /// <summary>
        /// Every single button of the Buttons flags; None is left out, as every pad "has" it
        /// down.
        /// </summary>
        static Buttons[] GetSingleButtons()
        {
            List<Buttons> buttons = new List<Buttons>();
            foreach (Buttons button in Enum.GetValues(typeof(Buttons)))
            {
                if (button != Buttons.None)
                {
                    buttons.Add(button);
                }
            }
            return buttons.ToArray();
        }
    }

    /// <summary>
    /// The vibration of one pad: a constant level per motor plus timed vibrations on top. Each
    /// motor runs at the strongest of them. Nothing is sent to the pad while
    /// ForceFeedbackManager.Enabled is false.
    /// </summary>
    public class ForceFeedbackState
    {
        struct TimedVibration
        {
            public float LeftMotor;
            public float RightMotor;
            public float SecondsLeft;
        }

        PlayerIndex playerIndex;
        float constantLeft;
        float constantRight;
        List<TimedVibration> timedVibrations = new List<TimedVibration>();
        float appliedLeft;
        float appliedRight;

        public ForceFeedbackState(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        /// <summary>
        /// Vibrates the motors (0 to 1) for the given number of seconds.
        /// </summary>
        public void AddVibration(float leftMotor, float rightMotor, float durationSeconds)
        {
            timedVibrations.Add(new TimedVibration()
            {
                LeftMotor = leftMotor,
                RightMotor = rightMotor,
                SecondsLeft = durationSeconds
            });
        }

        /// <summary>
        /// Sets the constant level of each motor (0 to 1) until it is set again; 0, 0 stops it.
        /// </summary>
        public void SetVibration(float leftMotor, float rightMotor)
        {
            constantLeft = leftMotor;
            constantRight = rightMotor;
        }

        /// <summary>
        /// Sends the current levels to the pad when they change, then counts the timed
        /// vibrations down.
        /// </summary>
        internal void Update(float secondsElapsed)
        {
            float left = constantLeft;
            float right = constantRight;

            foreach (TimedVibration vibration in timedVibrations)
            {
                left = Math.Max(left, vibration.LeftMotor);
                right = Math.Max(right, vibration.RightMotor);
            }

            if (!ForceFeedbackManager.Enabled)
            {
                left = 0;
                right = 0;
            }

            if (left != appliedLeft || right != appliedRight)
            {
                GamePad.SetVibration(playerIndex, left, right);
                appliedLeft = left;
                appliedRight = right;
            }

            for (int i = timedVibrations.Count - 1; i >= 0; i--)
            {
                TimedVibration vibration = timedVibrations[i];
                vibration.SecondsLeft -= secondsElapsed;
                if (vibration.SecondsLeft <= 0)
                {
                    timedVibrations.RemoveAt(i);
                }
                else
                {
                    timedVibrations[i] = vibration;
                }
            }
        }
    }
}
