// Stands in for the phone's touch screen. MonoGame DesktopGL never feeds TouchPanel (SDL's finger
// and mouse events are dropped), so the left mouse button is the finger here: SDL's button down,
// motion while it is held and button up are passed on to MonoGame's internal TouchPanel.AddEvent.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace StandIn
{
    public static class TouchScreen
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int EventFilter(IntPtr userdata, IntPtr sdlEvent);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void AddEventWatchFunction(EventFilter filter, IntPtr userdata);

        // SDL2's event types and the offsets of the fields read in SDL_MouseButtonEvent and
        // SDL_MouseMotionEvent (SDL_events.h): both have which at 12 and x, y at 20, 24; at 16 the
        // button event has its button (a byte) and the motion event its button mask.
        private const int MouseMotion = 0x400;
        private const int MouseButtonDown = 0x401;
        private const int MouseButtonUp = 0x402;
        private const int WhichOffset = 12;
        private const int ButtonOffset = 16;
        private const int ButtonMaskOffset = 16;
        private const int XOffset = 20;
        private const int YOffset = 24;
        private const int LeftButton = 1;
        private const int LeftButtonMask = 1;

        private static Action<int, TouchLocationState, Vector2, bool> addTouchEvent;

        // Kept here so the collector never frees the delegate that SDL calls back.
        private static EventFilter watch;

        /// <summary>
        /// Watches SDL's events through the SDL library that MonoGame itself loaded, so it is the same
        /// SDL instance that runs the game window. The watch only looks and consumes nothing, so
        /// MonoGame still sees every event. It may be installed before the game is created.
        /// </summary>
        public static void Install()
        {
            Assembly monoGame = typeof(TouchPanel).Assembly;
            addTouchEvent = typeof(TouchPanel)
                .GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) })
                .CreateDelegate<Action<int, TouchLocationState, Vector2, bool>>();
            IntPtr sdl = (IntPtr)monoGame.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
            var addEventWatch = Marshal.GetDelegateForFunctionPointer<AddEventWatchFunction>(NativeLibrary.GetExport(sdl, "SDL_AddEventWatch"));
            watch = Watch;
            addEventWatch(watch, IntPtr.Zero);
        }

        private static int Watch(IntPtr userdata, IntPtr sdlEvent)
        {
            int type = Marshal.ReadInt32(sdlEvent);
            if ((type == MouseButtonDown || type == MouseButtonUp) && Marshal.ReadByte(sdlEvent, ButtonOffset) == LeftButton)
            {
                AddTouch(sdlEvent, type == MouseButtonDown ? TouchLocationState.Pressed : TouchLocationState.Released);
            }
            else if (type == MouseMotion && (Marshal.ReadInt32(sdlEvent, ButtonMaskOffset) & LeftButtonMask) != 0)
            {
                AddTouch(sdlEvent, TouchLocationState.Moved);
            }
            return 1;
        }

        /// <summary>
        /// Passes the event on as a finger, not as a mouse (isMouse false): TouchPanel drops mouse
        /// points unless EnableMouseTouchPoint is on. The position is in window coordinates, which
        /// TouchPanel scales to the back buffer.
        /// </summary>
        private static void AddTouch(IntPtr sdlEvent, TouchLocationState state)
        {
            var position = new Vector2(Marshal.ReadInt32(sdlEvent, XOffset), Marshal.ReadInt32(sdlEvent, YOffset));
            addTouchEvent(Marshal.ReadInt32(sdlEvent, WhichOffset), state, position, false);
        }
    }
}
