namespace PixelEngine
{
    /// <summary>
    /// Base for input mappings: subclasses say when the binding is down, pressed or released, and
    /// this class adds the held-input repeat.
    /// </summary>
    public abstract class InputMappingBase : IInputMapping
    {
        float heldSeconds;
        double lastRepeatCheckTime = -1;
        bool lastRepeat;

        public abstract bool IsDown(PixInputManager inputManager);

        public abstract bool WasPressed(PixInputManager inputManager);

        public abstract bool WasReleased(PixInputManager inputManager);

        /// <summary>
        /// Returns true once every inputManager.RepeatDelay seconds while the binding stays held,
        /// the first time RepeatDelay after the press. A RepeatDelay of 0 or less turns repeat
        /// off. The hold time advances once per frame, so a second query in the same frame gets
        /// the same answer.
        /// </summary>
        public bool CheckRepeat(PixInputManager inputManager, float secondsElapsed)
        {
            double now = PixGame.Instance.TotalSecondsElapsed;
            if (now == lastRepeatCheckTime)
            {
                return lastRepeat;
            }
            lastRepeatCheckTime = now;
            lastRepeat = false;

            // A fresh press (or a release) starts the hold time again.
            if (!IsDown(inputManager) || WasPressed(inputManager))
            {
                heldSeconds = 0;
                return false;
            }

            if (inputManager.RepeatDelay <= 0)
            {
                return false;
            }

            heldSeconds += secondsElapsed;
            if (heldSeconds > inputManager.RepeatDelay)
            {
                // Subtracting keeps the leftover time, so the rate holds from frame to frame.
                heldSeconds -= inputManager.RepeatDelay;
                lastRepeat = true;
            }

            return lastRepeat;
        }
    }
}
