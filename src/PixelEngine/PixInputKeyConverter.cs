using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
    /// <summary>
    /// This class contains functions for converting between the standard XNA Key type and the PixelEngine keys.
    /// </summary>
    public static class PixInputKeyConverter
    {
        public static Keys ToNativeKey(PixInputKey key)
        {
            // Plain cast with no validation. It relies on PixInputKey sharing numeric values with
            // Keys.
            return (Keys)key;
        }
    }
}
