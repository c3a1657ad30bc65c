using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A mouse click handed down the UI tree. An element that acts on it sets Handled.
    /// </summary>
    public class MouseClickEventArgs : EventArgs
    {
        /// <summary>
        /// Where the click happened, in the same coordinates as UI layouts.
        /// </summary>
        public Vector2 Position { get; private set; }

        public bool Handled { get; set; }

        public MouseClickEventArgs(Vector2 position)
        {
            Position = position;
        }
    }
}
