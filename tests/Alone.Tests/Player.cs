using System;
using System.Collections.Generic;
using System.Linq;
using AdventureLib;
using PixelEngine;

namespace Alone.Tests
{
    /// <summary>
    /// Plays the game as a player on the phone would: taps on-screen buttons through the touch
    /// panel and lets frames pass. Walking is skipped by placing the player where she would walk to.
    /// </summary>
    public class Player
    {
        private readonly GameHost host;
        private readonly Finger finger;

        public Player(GameHost host)
        {
            this.host = host;
            finger = new Finger(host);
        }

        public static InGame Game
        {
            get { return InGame.Instance; }
        }

        public static AlonePlayer Girl
        {
            get { return InGame.Instance.Player; }
        }

        /// <summary>
        /// Starts the day over in a freshly built house, the way the pause menu's Start Over does.
        /// </summary>
        public void NewGame()
        {
            host.OnGameThread(() => PixGame.Instance.SetGameState("InGame"));
            Frames(10);
        }

        public void Frames(int count)
        {
            finger.Frames(count);
        }

        /// <summary>
        /// Puts the girl on the floor of the named room, her middle offset pixels (in art pixels)
        /// from its left.
        /// </summary>
        public void StandIn(string roomName, float offset)
        {
            Place(() => (Game.GetRoom(roomName), Game.GetRoom(roomName).StartX + offset * PixGame.PixelScale));
        }

        /// <summary>
        /// Puts the girl in front of an object so that she touches it.
        /// </summary>
        public void StandAt(RoomObject target)
        {
            Place(() => (target.Room, target.MidX));
        }

        /// <summary>
        /// Walking is skipped, but as a player she must first be free to walk.
        /// </summary>
        private void Place(Func<(Room, float)> where)
        {
            host.WaitUntil(() => Girl.CanInteract, 10);
            host.OnGameThread(() =>
            {
                (Room room, float midX) = where();
                Girl.Stop();
                Girl.Room = room;
                Girl.MidX = midX;
                Girl.Y = room.FloorMid - Girl.Height;
                Game.SetRoom(room);
            });
            Frames(5);
        }

        /// <summary>
        /// The first object of type T in the named room.
        /// </summary>
        public T Find<T>(string roomName) where T : RoomObject
        {
            return host.OnGameThread(() => Game.GetRoom(roomName).GetRoomObjects().OfType<T>().First());
        }

        /// <summary>
        /// Taps a button once the girl is free to act (a line she says may freeze her; driving the
        /// car freezes her too, but then the buttons drive).
        /// </summary>
        public void Tap(string buttonName)
        {
            host.WaitUntil(() => Girl.CanInteract || Girl.ControllingCar, 10);
            Hold(buttonName, () => true, 1);
        }

        /// <summary>
        /// Keeps a finger on the button until the condition holds (at least three frames), then
        /// lifts it.
        /// </summary>
        public void Hold(string buttonName, Func<bool> until, double seconds)
        {
            finger.Hold(buttonName, until, seconds);
        }

        /// <summary>
        /// What the girl is saying, or null.
        /// </summary>
        public string Said
        {
            get { return host.OnGameThread(() => Girl.Speaking ? Girl.TextBubble.Text.Text : null); }
        }

        /// <summary>
        /// The label of the named on-screen button, or null when none shows.
        /// </summary>
        public string ButtonText(string buttonName)
        {
            return host.OnGameThread(() => (Finger.FindButton(PixGame.Instance.UserInterface.RootUIElement, buttonName) as TextTouchButton)?.Text);
        }

        /// <summary>
        /// What the action prompt offers to do with the named button, or null when it offers
        /// nothing.
        /// </summary>
        public string Prompt(string buttonName)
        {
            return host.OnGameThread(() => Texts(Finger.FindButton(Game.ActionContextDisplay, buttonName)).LastOrDefault());
        }

        private static IEnumerable<string> Texts(UIElement element)
        {
            return (element is TextBlock block ? new[] { block.Text } : Enumerable.Empty<string>()).Concat(Finger.Children(element).SelectMany(Texts));
        }
    }
}
