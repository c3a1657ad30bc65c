/*
 * Checks the game's input manager against real keyboard and game-pad input and against touch
 * gestures. Key events and pad changes go through SDL, the library MonoGame reads input from, so
 * they reach Keyboard and GamePad state as a device would. Each test then updates its own input
 * manager on the game thread and asks for the named actions the game polls. Touch tests feed
 * PixTouch values straight into a fresh manager, with a small PixUI whose root element logs every
 * gesture it receives. Keys are released in finally blocks and the virtual pad is disposed, so
 * later tests start with nothing held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class InputTests
    {
        private readonly GameHost host;

        public InputTests(GameHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// A fresh input manager with the game's own mappings, plus the keyboard ones that a build
        /// with a mouse and keyboard adds.
        /// </summary>
        private PixInputManager NewInputManager()
        {
            return host.OnGameThread(() =>
            {
                var inputManager = new PixInputManager();
                // AddDefaultMappings reads HasMouse, so it is set only for this call and reset to
                // false in finally, even if adding throws.
                AppStore.HasMouse = true;
                try
                {
                    inputManager.AddDefaultMappings(true);
                }
                finally
                {
                    AppStore.HasMouse = false;
                }
                return inputManager;
            });
        }

        [Fact]
        public void KeysRaiseTheNamesTheGamePolls()
        {
            // Each test uses its own manager, separate from the game's, and updates it by hand.
            var input = NewInputManager();
            try
            {
                // The event goes into SDL's queue and the game reads it on a later frame, hence
                // the wait below.
                Sdl.Key(Sdl.Return, true);
                host.WaitUntil(() => Keyboard.GetState().IsKeyDown(Keys.Enter), 5);
                host.OnGameThread(() =>
                {
                    // Update with the game's last frame time turns the keyboard state into named
                    // actions.
                    input.Update(PixGame.Instance.SecondsElapsed);
                    Assert.True(input.WasPressed("MenuSelect"));
                    Assert.True(input.IsDown("Continue"));
                    // Return is still down, so Continue has not been clicked yet.
                    Assert.False(input.WasClicked("Continue"));
                    Assert.False(input.IsDown("MenuBack"));
                });

                // Return is released and Left is pressed together. SDL's queue keeps events in
                // order, so once Left shows, the release of Return has been read too.
                Sdl.Key(Sdl.Return, false);
                Sdl.Key(Sdl.Left, true);
                host.WaitUntil(() => Keyboard.GetState().IsKeyDown(Keys.Left), 5);
                host.OnGameThread(() =>
                {
                    input.Update(PixGame.Instance.SecondsElapsed);
                    // Clicked and Released both report the press that ended in this update.
                    Assert.True(input.WasClicked("Continue"));
                    Assert.True(input.WasReleased("Interrupt"));
                    // Left alone gives −1 on the horizontal axis and 0 on the vertical one.
                    Assert.Equal(-1f, input.GetAxis("MoveLeftRight"));
                    Assert.Equal(0f, input.GetAxis("MoveUpDown"));
                });
            }
            finally
            {
                // Both keys are released even on failure, so later tests start with a clean
                // keyboard state.
                Sdl.Key(Sdl.Return, false);
                Sdl.Key(Sdl.Left, false);
            }
        }

        [Fact]
        public void AHeldKeyRepeatsAfterTheRepeatDelay()
        {
            var input = NewInputManager();
            try
            {
                // A 0.05 s repeat delay keeps the wait below short.
                host.OnGameThread(() => input.RepeatDelay = 0.05f);
                Sdl.Key(Sdl.Down, true);
                host.WaitUntil(() => Keyboard.GetState().IsKeyDown(Keys.Down), 5);
                host.OnGameThread(() =>
                {
                    input.Update(PixGame.Instance.SecondsElapsed);
                    // This is the first report of the press.
                    Assert.True(input.WasPressed("MenuDown"));
                });

                // With an update on each check, WasPressed turns true again once the key has been
                // held past the delay, without a new press.
                host.WaitUntil(() =>
                {
                    input.Update(PixGame.Instance.SecondsElapsed);
                    return input.WasPressed("MenuDown");
                }, 5);
            }
            finally
            {
                Sdl.Key(Sdl.Down, false);
            }
        }

        [Fact]
        public void PadButtonsAndSticksRaiseTheNamesTheGamePolls()
        {
            var input = NewInputManager();
            // The pad is plugged in for this test only. Disposing it unplugs it and waits until
            // GamePad sees it gone.
            using (var pad = new Sdl.VirtualPad(host))
            {
                // Pressed and let go between two frames, so the running game never sees the pad.
                host.OnGameThread(() =>
                {
                    pad.Button(Sdl.ButtonA, true);
                    // Fixed 0.1 s steps stand in for frame time, because these updates do not
                    // follow real frames.
                    input.Update(0.1f);
                    Assert.True(input.WasPressed("Continue"));
                    Assert.True(input.IsDown("MainButtonBottom"));
                    Assert.False(input.IsDown("MenuBack"));

                    pad.Button(Sdl.ButtonA, false);
                    // short.MinValue is the stick pushed fully left, read as −1 to two decimals.
                    pad.Axis(Sdl.LeftX, short.MinValue);
                    input.Update(0.1f);
                    Assert.True(input.WasClicked("Continue"));
                    Assert.Equal(-1f, input.GetAxis("MoveLeftRight"), 2);

                    // At rest the stick gives way to the D-pad.
                    pad.Axis(Sdl.LeftX, 0);
                    pad.Button(Sdl.DPadUp, true);
                    input.Update(0.1f);
                    // With the stick centred, the D-pad's up button drives the axes: horizontal 0,
                    // vertical 1.
                    Assert.Equal(0f, input.GetAxis("MoveLeftRight"));
                    Assert.Equal(1f, input.GetAxis("MoveUpDown"));
                    Assert.True(input.WasPressed("MenuPrevious"));
                    pad.Button(Sdl.DPadUp, false);
                    // The button is released and the manager updated so that nothing is left held
                    // before the pad is unplugged.
                    input.Update(0.1f);
                });
            }
        }

        [Fact]
        public void QuickTapsMakeTapThenDoubleTapAndASlowOneTapAgain()
        {
            var gestures = TouchGestures((input, ui) =>
            {
                // Started and Released one frame apart form a quick tap.
                Touch(input, ui, 1, 50, 50, EPixTouchState.Started, EPixTouchState.Released);
                input.Update(0.1f);
                // This tap comes 0.1 s later and 5 px away, so it joins the first into a
                // DoubleTap.
                Touch(input, ui, 2, 55, 50, EPixTouchState.Started, EPixTouchState.Released);
                // After a 0.3 s gap the third tap starts afresh as a single Tap.
                input.Update(0.3f);
                Touch(input, ui, 3, 50, 50, EPixTouchState.Started, EPixTouchState.Released);
            });

            Assert.Equal(new[] { EPixGestureType.Tap, EPixGestureType.DoubleTap, EPixGestureType.Tap }, gestures.Select(g => g.GestureType));
            // The double tap takes the second tap's position.
            Assert.Equal(new Vector2(55, 50), gestures[1].Position);
        }

        [Fact]
        public void DraggingAwayAndLettingGoFlicks()
        {
            // far is twice the distance a touch may move and still count as still. frame receives
            // the game's frame time.
            float far = PixGesture.MaxStationaryDistance * 2, frame = 0;
            var gestures = TouchGestures((input, ui) =>
            {
                frame = PixGame.Instance.SecondsElapsed;
                Touch(input, ui, 1, 50, 50, EPixTouchState.Started);
                // The first move reports a Drag whose delta is the 10 px step; the next move
                // reports one whose start is still (50, 50).
                Touch(input, ui, 1, 60, 50, EPixTouchState.Moved);
                Touch(input, ui, 1, 50 + far, 50, EPixTouchState.Moved, EPixTouchState.Released);
                Touch(input, ui, 2, 50, 50, EPixTouchState.Started);
                // Touch 2 covers the whole distance between Started and Released, with no move in
                // between.
                Touch(input, ui, 2, 50 + far, 50, EPixTouchState.Released);
            });

            Assert.Equal(new[] { EPixGestureType.Drag, EPixGestureType.Drag, EPixGestureType.Flick, EPixGestureType.Flick }, gestures.Select(g => g.GestureType));
            Assert.Equal(new Vector2(10, 0), gestures[0].Delta);
            Assert.Equal(new Vector2(50, 50), gestures[1].StartPosition);

            // The speed counts every frame since the touch started, the last one too.
            Assert.Equal(far / (3 * frame), gestures[2].Delta.X, far / 100);
            Assert.Equal(far / frame, gestures[3].Delta.X, far / 100);
            Assert.Equal(0, gestures[2].Delta.Y);
        }

        [Fact]
        public void AStillTouchHoldsOnceAfterASecondAndDoesNotTap()
        {
            float seconds = 0, frame = 0;
            var gestures = TouchGestures((input, ui) =>
            {
                // seconds adds up frame for each still report until the first gesture arrives.
                frame = PixGame.Instance.SecondsElapsed;
                Touch(input, ui, 1, 50, 50, EPixTouchState.Started);
                // The 100000 cap ends the loop if no gesture ever comes.
                for (int i = 0; i < 100000 && ((GestureLog)ui.RootUIElement).Gestures.Count == 0; i++)
                {
                    Touch(input, ui, 1, 50, 50, EPixTouchState.Moved);
                    seconds += frame;
                }
                // Lifting the finger after the hold must add no Tap, which Single below checks.
                Touch(input, ui, 1, 50, 50, EPixTouchState.Moved, EPixTouchState.Released);
            });

            Assert.Equal(EPixGestureType.Hold, gestures.Single().GestureType);
            // The hold fired within one frame after a full second of stillness.
            Assert.InRange(seconds, 1f, 1f + frame);
        }

        private List<PixGesture> TouchGestures(Action<PixInputManager, PixUI> touches)
        {
            var log = new GestureLog();
            // A new manager and a 200×200 UI with the log as its root mean every gesture the
            // manager raises lands in the list.
            host.OnGameThread(() => touches(new PixInputManager(), new PixUI(0, 0, 200, 200) { RootUIElement = log }));
            return log.Gestures;
        }

        /// <summary>
        /// Reports the touch in each state in turn, a frame apart, as the input manager polls them.
        /// </summary>
        private static void Touch(PixInputManager input, PixUI ui, int id, float x, float y, params EPixTouchState[] states)
        {
            foreach (var state in states)
            {
                input.UpdateUserInterface(ui);
                input.HandleTouch(ui, new PixTouch { TouchID = id, Position = new Vector2(x, y), TouchState = state });
            }
        }

        private class GestureLog : UIElement
        {
            public readonly List<PixGesture> Gestures = new List<PixGesture>();

            public override bool HandleGesture(PixGesture gesture)
            {
                // Returning true reports the gesture as handled.
                Gestures.Add(gesture);
                return true;
            }
        }

        /// <summary>
        /// Real key and pad input: key events pushed into SDL's queue, which the game reads at its
        /// next frame, and an SDL virtual game controller, through the SDL library MonoGame loaded.
        /// </summary>
        private static class Sdl
        {
            /// <summary>
            /// These are SDL key codes passed to Key as keysym.sym.
            /// </summary>
            public const int Return = 13;
            public const int Left = 0x40000050;
            public const int Down = 0x40000051;
            // SDL's game-controller order, which a virtual controller maps its buttons and axes to.
            public const int ButtonA = 0;
            public const int DPadUp = 11;
            public const int LeftX = 0;

            /// <summary>
            /// These Cdecl delegates match the SDL C functions looked up by name at run time.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int PushEventFn(byte[] sdlEvent);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int AttachFn(int type, int axes, int buttons, int hats);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int IndexFn(int index);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr OpenFn(int index);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int SetFn(IntPtr joystick, int which, int value);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void JoystickFn(IntPtr joystick);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void UpdateFn();

            /// <summary>
            /// This is MonoGame's own handle to its loaded SDL library, read from its internal Sdl
            /// type, so events and pads reach the same SDL the game polls.
            /// </summary>
            private static readonly IntPtr library = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);

            private static T Function<T>(string name)
            {
                // The export is looked up afresh on every call.
                return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
            }

            /// <summary>
            /// SDL_KeyboardEvent: type at 0 (key down 0x300, up 0x301), state at 12, keysym.sym at 20.
            /// </summary>
            public static void Key(int sym, bool down)
            {
                // The buffer starts zero-filled, so every field the offsets above leave out stays
                // 0.
                var sdlEvent = new byte[64];
                BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(sdlEvent, 0);
                sdlEvent[12] = (byte)(down ? 1 : 0);
                BitConverter.GetBytes(sym).CopyTo(sdlEvent, 20);
                // SDL_PushEvent puts the event into SDL's queue, and the game's next frame takes
                // it out.
                Function<PushEventFn>("SDL_PushEvent")(sdlEvent);
            }

            /// <summary>
            /// Plugged in until disposed; each change reaches SDL's state at once, where MonoGame's
            /// GamePad.GetState reads it.
            /// </summary>
            public sealed class VirtualPad : IDisposable
            {
                private readonly GameHost host;
                private readonly int index;
                private readonly IntPtr joystick;

                public VirtualPad(GameHost host)
                {
                    this.host = host;
                    // Attaching and opening run on the game thread. The pad has 6 axes and 15
                    // buttons, and no hats.
                    index = host.OnGameThread(() => Function<AttachFn>("SDL_JoystickAttachVirtual")(1, 6, 15, 0));
                    joystick = host.OnGameThread(() => Function<OpenFn>("SDL_JoystickOpen")(index));
                    // The wait lasts until MonoGame sees the controller connected as player one.
                    host.WaitUntil(() => GamePad.GetState(PlayerIndex.One).IsConnected, 5);
                }

                public void Button(int button, bool down)
                {
                    Function<SetFn>("SDL_JoystickSetVirtualButton")(joystick, button, down ? 1 : 0);
                    Function<UpdateFn>("SDL_JoystickUpdate")();
                }

                public void Axis(int axis, short value)
                {
                    Function<SetFn>("SDL_JoystickSetVirtualAxis")(joystick, axis, value);
                    Function<UpdateFn>("SDL_JoystickUpdate")();
                }

                public void Dispose()
                {
                    host.OnGameThread(() =>
                    {
                        // The joystick is closed before it is detached.
                        Function<JoystickFn>("SDL_JoystickClose")(joystick);
                        Function<IndexFn>("SDL_JoystickDetachVirtual")(index);
                    });
                    // Waiting until GamePad reports no connection keeps this pad out of the next
                    // test.
                    host.WaitUntil(() => !GamePad.GetState(PlayerIndex.One).IsConnected, 5);
                }
            }
        }
    }
}
