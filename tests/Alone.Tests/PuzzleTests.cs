/*
 * Plays the stair puzzle through the Player helper, as a person would. The first test shows Mom
 * blocking the stairs, then fetches the wine from the garage fridge, puts it on the kitchen table
 * to distract her and climbs to the Hallway. The second test turns on trial mode and checks that
 * the stairs bring up the purchase offer. Each test calls NewGame first, so each starts in a fresh
 * house. The trial test restores the console and the game's state in its finally block, so later
 * tests in the shared "Game" collection don't start paused or in trial mode.
 */
using System;
using System.IO;
using AdventureLib;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class PuzzleTests
    {
        private readonly GameHost host;
        private readonly Player player;

        public PuzzleTests(GameHost host)
        {
            this.host = host;
            player = new Player(host);
        }

        [Fact]
        public void WineFromTheGarageFridgeOnTheKitchenTableDistractsMomAndOpensTheStairs()
        {
            player.NewGame();
            StairsUp stairs = player.Find<StairsUp>("Kitchen");

            player.StandAt(stairs);
            player.Tap("Interact");
            player.Frames(10);
            // Before the wine, the stairs refuse: she stays in the Kitchen, and Mom's bubble holds
            // the homework line instead.
            Assert.Equal("Kitchen", host.OnGameThread(() => Player.Girl.Room.Name));
            Assert.StartsWith("Finish your homework", host.OnGameThread(() => Mom.Instance.TextBubble.Text.Text));

            player.StandAt(player.Find<Fridge>("Garage"));
            player.Tap("Interact");
            // The second tap, on Item, is what leaves the wine bottle as her item, which the
            // assertion checks.
            player.Tap("Item");
            Assert.IsType<WineBottle>(host.OnGameThread(() => Player.Girl.Item));

            player.StandAt(player.Find<Table>("Kitchen"));
            // Using the bottle at the table is the step that sets Mom's Distracted flag.
            player.Tap("Item");
            Assert.True(host.OnGameThread(() => Mom.Instance.Distracted));

            player.StandAt(stairs);
            player.Tap("Interact");
            // The climb takes frames to finish, so the test waits up to ten seconds for the
            // Hallway.
            host.WaitUntil(() => Player.Girl.Room.Name == "Hallway", 10);
        }

        [Fact]
        public void InTheTrialTheStairsShowTheUpsellWhoseButtonOpensTheGamesStorePage()
        {
            player.NewGame();
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            try
            {
                host.OnGameThread(() =>
                {
                    // Having Mom drink directly skips the fridge and table steps, so the stairs
                    // would open and only trial mode stands in the way.
                    PixGame.Instance.GameHost.IsTrialMode = true;
                    Mom.Instance.DrinkWine();
                });
                player.StandAt(player.Find<StairsUp>("Kitchen"));
                player.Tap("Interact");
                // In the trial, the offer appears as the PauseMenu state while the girl stays in
                // the Kitchen.
                host.WaitUntil(() => PixGame.Instance.CurrentGameStateName == "PauseMenu", 5);
                Assert.Equal("Kitchen", host.OnGameThread(() => Player.Girl.Room.Name));
                Assert.Equal("Get Full Game", player.ButtonText("PurchaseGame"));

                // Output is captured only around this tap, so the assertion sees just what the
                // purchase button prints: the store page address.
                Console.SetOut(printed);
                player.Tap("PurchaseGame");
                Assert.Contains("market://details?id=com.example.alone", printed.ToString());
            }
            finally
            {
                // The console comes back first, then trial mode is turned off and every pushed
                // state is popped before resuming, so the next test meets a running game.
                Console.SetOut(console);
                host.OnGameThread(() =>
                {
                    PixGame.Instance.GameHost.IsTrialMode = false;
                    PixGame.Instance.PopAllGameStates();
                    PixGame.Instance.ResumeGame();
                });
            }
        }
    }
}
