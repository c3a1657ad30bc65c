/*
 * Matches keyboard input against a set of keys, optionally gated by a modifier key. Each query
 * first requires the modifier, when one is set, to be held in the current keyboard state. It then
 * succeeds if any mapped key is down, was pressed or was released according to the input manager's
 * KeyPressManager. Every key is cast to an XNA Keys value through PixInputKeyConverter before each
 * lookup.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;

namespace PixelEngine
{
    /// <summary>
    /// Maps keyboard keys, with an optional modifier, to a named input.
    /// </summary>
    public class KeyMapping : InputMappingBase
    {
        PixInputKey[] keys;
        /// <summary>
        /// None turns off the modifier gate; any other value must be held for IsDown, WasPressed
        /// and WasReleased to return true.
        /// </summary>
        public PixInputKey Modifier { get; set; }

        public override bool IsDown(PixInputManager inputManager)
        {
            if (Modifier != PixInputKey.None)
            {
                if (!inputManager.KeyPressManager.CurrentState.IsKeyDown(PixInputKeyConverter.ToNativeKey(Modifier)))
                {
                    return false;
                }
            }

            for (int i = 0; i < keys.Length; i++)
            {
                if (inputManager.KeyPressManager.CurrentState.IsKeyDown(PixInputKeyConverter.ToNativeKey(keys[i])))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool WasPressed(PixInputManager inputManager)
        {
            // The modifier is checked against the current state rather than as an edge, so a
            // modifier held down earlier and a key pressed now still count as a press.
            if (Modifier != PixInputKey.None)
            {
                if (!inputManager.KeyPressManager.CurrentState.IsKeyDown(PixInputKeyConverter.ToNativeKey(Modifier)))
                {
                    return false;
                }
            }

            for (int i = 0; i < keys.Length; i++)
            {
                if (inputManager.KeyPressManager.PressedKeys.Contains(PixInputKeyConverter.ToNativeKey(keys[i])))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool WasReleased(PixInputManager inputManager)
        {
            // The modifier must still be down when the key is released, so letting go of both in
            // the same frame gives false.
            if (Modifier != PixInputKey.None)
            {
                if (!inputManager.KeyPressManager.CurrentState.IsKeyDown(PixInputKeyConverter.ToNativeKey(Modifier)))
                {
                    return false;
                }
            }

            // With an empty key list, this returns false once the modifier check has passed.
            for (int i = 0; i < keys.Length; i++)
            {
                if (inputManager.KeyPressManager.ReleasedKeys.Contains(PixInputKeyConverter.ToNativeKey(keys[i])))
                {
                    return true;
                }
            }
            return false;
        }

        public KeyMapping(params PixInputKey[] keys)
        {
            this.keys = keys;
            // Starting at None means a new mapping has no modifier requirement until the property
            // is set.
            this.Modifier = PixInputKey.None;
        }

        public override string ToString()
        {
            string keyList = "Key Mapping: ";
            foreach (PixInputKey key in keys)
            {
                keyList += key.ToString() + ";";
            }
            return keyList;
        }
    }
}
