using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
    /// <summary>
    /// Keeps the keyboard state from one update to the next, and the keys that went down or came
    /// up between them.
    /// </summary>
    public class KeyPressManager
    {
        KeyboardState previousState;
        KeyboardState currentState;
        List<Keys> pressedKeys = new List<Keys>();
        List<Keys> releasedKeys = new List<Keys>();

        /// <summary>
        /// The keyboard state given to the last UpdateState.
        /// </summary>
        public KeyboardState CurrentState
        {
            get { return currentState; }
        }

        /// <summary>
        /// Keys down in the current state that were up in the one before it.
        /// </summary>
        public List<Keys> PressedKeys
        {
            get { return pressedKeys; }
        }

        /// <summary>
        /// Keys up in the current state that were down in the one before it.
        /// </summary>
        public List<Keys> ReleasedKeys
        {
            get { return releasedKeys; }
        }

        /// <summary>
        /// Takes this frame's keyboard state and works out the pressed and released keys.
        /// </summary>
        public void UpdateState(KeyboardState state)
        {
            previousState = currentState;
            currentState = state;

            pressedKeys.Clear();
            releasedKeys.Clear();

            foreach (Keys key in currentState.GetPressedKeys())
            {
                if (previousState.IsKeyUp(key))
                {
                    pressedKeys.Add(key);
                }
            }

            foreach (Keys key in previousState.GetPressedKeys())
            {
                if (currentState.IsKeyUp(key))
                {
                    releasedKeys.Add(key);
                }
            }
        }
    }
}
