using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// An RGBA colour with a byte per channel. The channels sit in the same order as MonoGame's
    /// Color, so arrays of it can be handed straight to Texture2D.SetData. Colours are drawn
    /// premultiplied, so fading one out (MultiplyAlpha) scales every channel.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PixColor : ILerpable<PixColor>
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public static PixColor White = new PixColor(255, 255, 255);
        public static PixColor Black = new PixColor(0, 0, 0);
        public static PixColor Transparent = new PixColor(0, 0, 0, 0);
        public static PixColor Red = new PixColor(255, 0, 0);
        public static PixColor Blue = new PixColor(0, 0, 255);
        public static PixColor Yellow = new PixColor(255, 255, 0);
        public static PixColor Orange = new PixColor(255, 165, 0);

        public PixColor(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        /// <summary>
        /// Channels from 0 to 255; values outside are clamped.
        /// </summary>
        public PixColor(int r, int g, int b, int a)
        {
            R = ToByte(r);
            G = ToByte(g);
            B = ToByte(b);
            A = ToByte(a);
        }

        public PixColor(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        /// <summary>
        /// Channels from 0 to 1; values outside are clamped.
        /// </summary>
        public PixColor(float r, float g, float b, float a)
        {
            R = ToByte((int)Math.Round(r * 255));
            G = ToByte((int)Math.Round(g * 255));
            B = ToByte((int)Math.Round(b * 255));
            A = ToByte((int)Math.Round(a * 255));
        }

        /// <summary>
        /// R in the lowest byte and A in the highest, as MonoGame packs its Color.
        /// </summary>
        public uint PackedValue
        {
            get { return (uint)(R | (G << 8) | (B << 16) | (A << 24)); }
        }

        public Color ToNativeColor()
        {
            return new Color(R, G, B, A);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public PixColor MultiplyAlpha(float alpha)
        {
            return new PixColor((int)Math.Round(R * alpha), (int)Math.Round(G * alpha), (int)Math.Round(B * alpha), (int)Math.Round(A * alpha));
        }

        public PixColor LerpTo(PixColor end, float lerp)
        {
            return Lerp(this, end, lerp);
        }

        public static PixColor Lerp(PixColor start, PixColor end, float lerp)
        {
            return new PixColor(
                (int)Math.Round(start.R + (end.R - start.R) * lerp),
                (int)Math.Round(start.G + (end.G - start.G) * lerp),
                (int)Math.Round(start.B + (end.B - start.B) * lerp),
                (int)Math.Round(start.A + (end.A - start.A) * lerp));
        }

        /// <summary>
        /// Lays top over bottom: top's own alpha decides how much of bottom still shows through.
        /// </summary>
        public static PixColor Blend(PixColor top, PixColor bottom)
        {
            float through = 1f - top.A / 255f;
            return new PixColor(
                (int)Math.Round(top.R + bottom.R * through),
                (int)Math.Round(top.G + bottom.G * through),
                (int)Math.Round(top.B + bottom.B * through),
                (int)Math.Round(top.A + bottom.A * through));
        }

        /// <summary>
        /// Reads "R,G,B" or "R,G,B,A", each a number from 0 to 255.
        /// </summary>
        public static PixColor Parse(string text)
        {
            string[] parts = text.Split(',');
            if (parts.Length != 3 && parts.Length != 4)
            {
                throw new FormatException("Not a colour: " + text);
            }

            int alpha = parts.Length == 4 ? int.Parse(parts[3], CultureInfo.InvariantCulture) : 255;
            return new PixColor(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture), int.Parse(parts[2], CultureInfo.InvariantCulture), alpha);
        }

        /// <summary>
        /// Darkens or brightens: the colour channels are scaled and alpha is kept.
        /// </summary>
        public static PixColor operator *(PixColor color, float scale)
        {
            return new PixColor((int)Math.Round(color.R * scale), (int)Math.Round(color.G * scale), (int)Math.Round(color.B * scale), color.A);
        }

        /// <summary>
        /// Tints channel by channel: white leaves a colour as it is, black makes it black.
        /// </summary>
        public static PixColor operator *(PixColor color, PixColor tint)
        {
            return new PixColor(color.R * tint.R / 255, color.G * tint.G / 255, color.B * tint.B / 255, color.A * tint.A / 255);
        }

        public static bool operator ==(PixColor a, PixColor b)
        {
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(PixColor a, PixColor b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is PixColor && this == (PixColor)obj;
        }

        public override int GetHashCode()
        {
            return (int)PackedValue;
        }

        private static byte ToByte(int value)
        {
            return (byte)Math.Clamp(value, 0, 255);
        }
    }
}
