using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using PixelEngine;

namespace LibraryExample.Tests
{
    /// <summary>
    /// Taps the phone's touch screen as the touch screen stand-in does, through MonoGame's
    /// TouchPanel, and lets the frames pass that the game needs to see the tap.
    /// </summary>
    public class Finger
    {
        private static readonly Action<int, TouchLocationState, Vector2, bool> addTouch = typeof(TouchPanel)
            .GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) })
            .CreateDelegate<Action<int, TouchLocationState, Vector2, bool>>();

        private readonly Alone.Tests.GameHost host;
        private int touchId = 100;

        public Finger(Alone.Tests.GameHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Taps the middle of the visible button of that input name, or of that label.
        /// </summary>
        public void Tap(string button)
        {
            TapAt(host.OnGameThread(() =>
            {
                UILayout layout = Find(PixGame.Instance.UserInterface.RootUIElement, button).ContentLayout;
                return layout.Offset + new Vector2(layout.Width / 2, layout.Height / 2);
            }));
        }

        /// <summary>
        /// Taps a point of the game's screen.
        /// </summary>
        public void TapAt(Vector2 point)
        {
            int id = ++touchId;
            Vector2 position = host.OnGameThread(() => point * PixGame.ScreenScale);
            foreach (TouchLocationState state in new[] { TouchLocationState.Pressed, TouchLocationState.Released })
            {
                host.OnGameThread(() => addTouch(id, state, position, false));
                for (int frame = 0; frame < 3; frame++)
                {
                    host.OnGameThread(() => { });
                }
            }
        }

        private static TouchButton Find(UIElement element, string button)
        {
            if (element == null || !element.Visible)
            {
                return null;
            }
            if (element is TouchButton found && (found.Name == button || (found as TextTouchButton)?.Text == button))
            {
                return found;
            }
            var children = element is ListUIElement list ? list.Children : element is UIElementWrapper wrapper && wrapper.Child != null ? new[] { wrapper.Child }.ToList() : new System.Collections.Generic.List<UIElement>();
            return children.Select(child => Find(child, button)).LastOrDefault(match => match != null);
        }
    }
}
