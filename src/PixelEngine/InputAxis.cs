/*
 * Turns two named inputs into one signed axis value, which can be gated by a third modifier input
 * that must be held; names are fixed at construction and each read queries the input manager anew.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    public class InputAxis : IInputAxis
    {
        string upName;
        string downName;
        string inputModifier;

        public InputAxis(string downName, string upName) : this(downName, upName, null)
        {
        }
        public InputAxis(string downName, string upName, string inputModifier)
        {
            this.upName = upName;
            this.downName = downName;
            this.inputModifier = inputModifier;
        }
        public float GetValue(PixInputManager inputManager)
        {
            float value = 0;
            // When a modifier is set but not held, the axis reads 0 whatever else is pressed.
            if(inputModifier != null && !inputManager.IsDown(inputModifier))
            {
                return 0;
            }
            // Up alone gives 1, down alone gives -1, and both held cancel to 0.
            if (inputManager.IsDown(upName))
                value++;
            if (inputManager.IsDown(downName))
                value--;
            return value;
        }
    }
}
