using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using PixelEngine;

namespace Alone.Tests
{
    /// <summary>
    /// A finger on the phone's touch screen: it touches as the touch screen stand-in does, through
    /// MonoGame's TouchPanel, and lets the frames pass that the game needs to see the touch.
    /// </summary>
    public class Finger
    {
        private static readonly Action<int, TouchLocationState, Vector2, bool> addTouch = typeof(TouchPanel)
            .GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) })
            .CreateDelegate<Action<int, TouchLocationState, Vector2, bool>>();

        private readonly GameHost host;
        private int touchId = 100;

        public Finger(GameHost host)
        {
            this.host = host;
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                host.OnGameThread(() => { });
            }
        }

        /// <summary>
        /// Taps the middle of the visible button of that input name, or of that label.
        /// </summary>
        public void Tap(string button)
        {
            Hold(button, () => true, 1);
        }

        /// <summary>
        /// Keeps the finger on the button until the condition holds (at least three frames), then
        /// lifts it.
        /// </summary>
        public void Hold(string button, Func<bool> until, double seconds)
        {
            HoldAt(host.OnGameThread(() =>
            {
                UILayout layout = FindButton(PixGame.Instance.UserInterface.RootUIElement, button).ContentLayout;
                return layout.Offset + new Vector2(layout.Width / 2, layout.Height / 2);
            }), until, seconds);
        }

        /// <summary>
        /// Taps a point of the game's screen.
        /// </summary>
        public void TapAt(Vector2 point)
        {
            HoldAt(point, () => true, 1);
        }

        private void HoldAt(Vector2 point, Func<bool> until, double seconds)
        {
            Vector2 position = host.OnGameThread(() => point * PixGame.ScreenScale);
            int id = ++touchId;
            host.OnGameThread(() => addTouch(id, TouchLocationState.Pressed, position, false));
            Frames(3);
            try
            {
                host.WaitUntil(until, seconds);
            }
            finally
            {
                host.OnGameThread(() => addTouch(id, TouchLocationState.Released, position, false));
                Frames(3);
            }
        }

        public static IEnumerable<UIElement> Children(UIElement element)
        {
            return element is ListUIElement list ? list.Children : element is UIElementWrapper wrapper && wrapper.Child != null ? new[] { wrapper.Child } : Enumerable.Empty<UIElement>();
        }

        public static TouchButton FindButton(UIElement element, string button)
        {
            if (element == null || !element.Visible)
            {
                return null;
            }

            if (element is TouchButton found && (found.Name == button || (found as TextTouchButton)?.Text == button))
            {
                return found;
            }

            return Children(element).Select(child => FindButton(child, button)).LastOrDefault(match => match != null);
        }
    }
}
