using System;
using System.Text;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// Small maths and text helpers shared across the engine.
    /// </summary>
    public static class PixUtil
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Clamps to the range 0 to 1.
        /// </summary>
        public static float Saturate(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float start, float end, float lerp)
        {
            return start + (end - start) * lerp;
        }

        /// <summary>
        /// Modulo that stays from 0 to m - 1 for negative x too: Mod(-1, 4) is 3.
        /// </summary>
        public static int Mod(int x, int m)
        {
            return (x % m + m) % m;
        }

        /// <summary>
        /// True when the builder holds exactly the text, compared without making a string. A null
        /// builder or text counts as empty.
        /// </summary>
        public static bool CompareTo(StringBuilder builder, string text)
        {
            int length = builder == null ? 0 : builder.Length;
            if (length != (text == null ? 0 : text.Length))
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                if (builder[i] != text[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The unit vector at the angle in radians, measured from the positive X axis.
        /// </summary>
        public static Vector2 GetAngleUnitVector(float angle)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}
