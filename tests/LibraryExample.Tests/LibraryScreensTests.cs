/*
 * Drives the library example's screens end to end through a shared game host: each test opens the
 * example at a named screen, then taps buttons or screen points with a Finger and checks game
 * state read through host.OnGameThread. Waits use host.WaitUntil with a limit in seconds. Tests
 * that check what is kept call ForgetSaves first and later call Start again. That second Start
 * reloads the saves and rebuilds the room, so only stored values can pass the checks made after
 * it.
 */
using System.Linq;
using AdventureLib;
using Alone.Tests;
using Microsoft.Xna.Framework;
using PixelEngine;
using Xunit;

namespace LibraryExample.Tests
{
    /// <summary>
    /// Each library screen, opened by its word as the example opens it at its start, and used
    /// through the touch screen.
    /// </summary>
    [Collection("Game")]
    public class LibraryScreensTests
    {
        /// <summary>
        /// Supplied by the "Game" collection, so these tests share one running game with the other
        /// classes in it.
        /// </summary>
        private readonly GameHost host;
        /// <summary>
        /// Presses on-screen buttons by their text or name, and taps at screen points.
        /// </summary>
        private readonly Finger finger;

        public LibraryScreensTests(GameHost host)
        {
            this.host = host;
            finger = new Finger(host);
        }

        /// <summary>
        /// The InGame state, cast to the example's room type; the cast throws if another state type
        /// is registered under that name.
        /// </summary>
        private static ExampleRoom Room
        {
            get { return (ExampleRoom)PixGame.Instance.GetGameState("InGame"); }
        }

        /// <summary>
        /// What the example does at its start with the word: it reads its saves, builds its room
        /// and opens the screen the word names.
        /// </summary>
        private void Start(string screen)
        {
            host.OnGameThread(() =>
            {
                // Saves are loaded before InGame is set, so the room built for it reads whatever
                // an earlier step of the same test stored.
                PixSaveState.Load();
                PixGame.Instance.PopAllGameStates();
                PixGame.Instance.SetGameState("InGame");
                ((ExampleGame)PixGame.Instance).Open(screen);
            });
            // Its first frames lay out the screen.
            finger.Frames(3);
        }

        /// <summary>
        /// Clears every saved key and deletes the editor's level file if there is one, so high
        /// scores, painted tiles and placed lamps from earlier tests cannot satisfy the checks.
        /// </summary>
        private void ForgetSaves()
        {
            host.OnGameThread(() =>
            {
                PixSaveState.DeleteAll();
                // Saving right after DeleteAll writes the emptied state out, so the Load in Start
                // finds nothing either.
                PixSaveState.Save();
                if (PixGame.Instance.SaveFileExists(ExampleLevelEditor.LevelFile))
                    PixGame.Instance.StorageManager.DeleteFile(ExampleLevelEditor.LevelFile);
            });
        }

        [Fact]
        public void AnArcadeRoundFromInsertCoinToInitialsIsInTheTableAtTheNextStart()
        {
            ForgetSaves();
            Start("arcade");
            var arcade = host.OnGameThread(() => (MeteorsGame)PixGame.Instance.CurrentGameState);
            // The room's cabinet holds the very MeteorsGame that the arcade screen shows, not a
            // copy.
            Assert.Same(arcade, host.OnGameThread(() => Room.Cabinet.GameState));

            // Help raises one popup and Continue closes it, bringing the count from 1 back to 0.
            finger.Tap("Help");
            Assert.Equal(1, host.OnGameThread(() => arcade.PopupCount));
            finger.Tap("Continue");
            Assert.Equal(0, host.OnGameThread(() => arcade.PopupCount));

            // A round quit on the way returns to Insert Coin with no question left up.
            finger.Tap("Play Game");
            host.WaitUntil(() => arcade.PlayingGame, 5);
            finger.Tap("ArcadeQuit");
            finger.Tap("Yes, Quit");
            // The round has ended once the Play Game button is back in the tree.
            host.WaitUntil(() => Finger.FindButton(PixGame.Instance.UserInterface.RootUIElement, "Play Game") != null, 5);
            Assert.Equal(0, host.OnGameThread(() => arcade.PopupCount));

            finger.Tap("Play Game");
            host.WaitUntil(() => arcade.PlayingGame, 5);
            finger.Tap("ArcadeButton1");
            // One press of the first arcade button scores exactly MeteorScore, so the score is
            // known before the round runs out of lives.
            Assert.Equal(MeteorsGame.MeteorScore, host.OnGameThread(() => arcade.Score));
            host.WaitUntil(() => !arcade.PlayingGame, 20);
            Assert.Equal(0, host.OnGameThread(() => arcade.LifeHandler.LivesRemaining));

            // MenuDown followed by three presses of the first button enters three letters; the
            // initials stored under "ArcadeInitials" must then fill the table's top row.
            finger.Tap("MenuDown");
            for (int letter = 0; letter < 3; letter++)
            {
                finger.Tap("ArcadeButton1");
            }
            string initials = host.OnGameThread(() => PixSaveState.GetString("ArcadeInitials"));
            Assert.Equal((initials, MeteorsGame.MeteorScore, true), host.OnGameThread(() => (arcade.HiScores[0].Name, arcade.HiScores[0].Score, arcade.HiScores[0].IsPlayerScore)));
            finger.Tap("Back");
            Assert.Equal("InGame", host.OnGameThread(() => PixGame.Instance.CurrentGameStateName));

            // The top row is blanked in memory, so after the second Start it can only show the
            // initials and score again by reading them from the saves.
            host.OnGameThread(() => arcade.HiScores[0] = new HiScore());
            Start("arcade");
            Assert.Equal((initials, MeteorsGame.MeteorScore), host.OnGameThread(() => (arcade.HiScores[0].Name, arcade.HiScores[0].Score)));
        }

        [Fact]
        public void TilesPaintedOnTheLevelUndoAndAreReadBackOnceSaved()
        {
            ForgetSaves();
            Start("editor");
            var editor = host.OnGameThread(() => (ExampleLevelEditor)PixGame.Instance.CurrentGameState);
            // The value the test expects from picking the sheet's third tile; 0 counts as an
            // unpainted cell in the checks below.
            const byte tile = 3;

            // The small tile opens the sheet; a tap on its third tile picks it, a second closes it.
            finger.TapAt(host.OnGameThread(() => editor.TileSelector.ContentLayout.Offset + new Vector2(editor.TileSelector.ContentLayout.Width, editor.TileSelector.ContentLayout.Height) / 2));
            // Centre of the third tile: column index 2 plus a half, and half a row down, i.e.
            // (2.5, 0.5) tile sizes times the selector's scale, from the sheet's offset.
            Vector2 third = host.OnGameThread(() => Finger.Children(editor.TileSelector.Child).First().ContentLayout.Offset + new Vector2(2.5f, 0.5f) * editor.TileSelector.TileSize * editor.TileSelector.Scale);
            finger.TapAt(third);
            Assert.Equal(tile, host.OnGameThread(() => editor.DrawTile));
            finger.TapAt(third);
            Assert.True(host.OnGameThread(() => editor.TileSelector.IsMinimized));
            // Centre of cell (10, 6), measured from the screen origin: (10.5, 6.5) times the tile
            // size and scale.
            Vector2 middle = host.OnGameThread(() => new Vector2(10.5f, 6.5f) * editor.TileContext.TileSize * editor.TileContext.Scale);

            finger.TapAt(middle);
            Assert.Equal(tile, host.OnGameThread(() => editor.EditLayer.Tiles[10, 6]));
            finger.Tap("Undo");
            Assert.Equal(0, host.OnGameThread(() => editor.EditLayer.Tiles[10, 6]));
            // Painted again after the undo, so the save has one tile to keep.
            finger.TapAt(middle);
            finger.Tap("Save");
            Assert.False(host.OnGameThread(() => editor.IsDirty));

            Start("editor");
            Assert.Equal(tile, host.OnGameThread(() => editor.EditLayer.Tiles[10, 6]));
            // Exactly one non-zero cell after reloading shows that the undone paint was not saved
            // as a second tile.
            Assert.Equal(1, host.OnGameThread(() => editor.EditLayer.Tiles.Cast<byte>().Count(painted => painted != 0)));
        }

        [Fact]
        public void TheOtherGamesListShowsOverTheRoomAndBackClosesIt()
        {
            Start("other-games");
            Assert.Equal("OtherGames", host.OnGameThread(() => PixGame.Instance.CurrentGameStateName));
            // The list is the child of the root Dock's single NinePatch; its one horizontal stack
            // must hold two GameDisplay entries.
            Assert.Equal(2, host.OnGameThread(() => ((OtherGamesDisplay)((Dock)PixGame.Instance.UserInterface.RootUIElement).Children.OfType<NinePatch>().Single().Child)
                .Children.OfType<HorizontalStack>().Single().Children.OfType<GameDisplay>().Count()));

            finger.Tap("Back");
            Assert.Equal("InGame", host.OnGameThread(() => PixGame.Instance.CurrentGameStateName));
        }

        [Fact]
        public void ARoomBuiltFromItsZoneAndPlaceSavesWhatIsInItAndReadsItBack()
        {
            ForgetSaves();
            // Null opens no screen; it only loads the saves and builds the room.
            Start(null);
            Assert.Equal(1, host.OnGameThread(() =>
            {
                // Both rooms share the name and zone, so the second one can only gain the lamp
                // through LoadState reading the key the first one saved.
                var room = new SaveableRoom("Beside", 0, 0, "LivingRoom") { Name = "Beside" };
                room.AddObject(new Lamp(), PixGame.PixelScale * 30, room.FloorMid);
                room.SaveState();
                var reread = new SaveableRoom("Beside", 0, 0, "LivingRoom") { Name = "Beside" };
                reread.LoadState();
                // The key is removed so that later tests do not load this room.
                SaveableRoom.RoomSaveState.DeleteKey("Beside");
                return reread.GetRoomObjects().OfType<Lamp>().Count();
            }));
        }

        [Fact]
        public void AnObjectPlacedAndMovedWithTheItemCursorIsInTheRoomAfterARestart()
        {
            ForgetSaves();
            Start("decorate");
            Assert.True(host.OnGameThread(() => Room.ItemCursorIsVisible));

            finger.Tap("Items");
            // The button's label carries the current stock, "Lamp x" followed by
            // ExampleRoom.Lamps.
            finger.Tap("Lamp x" + ExampleRoom.Lamps);
            Assert.NotNull(host.OnGameThread(() => ItemPlacer.ActivePlacer));
            finger.Tap("Item");
            Lamp lamp = host.OnGameThread(() => Room.CurrentRoom.GetRoomObjects().OfType<Lamp>().Single());
            float placedX = host.OnGameThread(() => lamp.X);
            Assert.Equal(ExampleRoom.Lamps - 1, host.OnGameThread(() => ItemInventory.Instance.GetAvailable("Lamp")));

            // The cursor goes down onto the lamp, picks it up, carries it right and puts it down.
            finger.Hold("Down", () => Room.CameraFocusEntity.BoundingBox.Intersects(lamp.BoundingBox), 5);
            finger.Tap("Item");
            // While it is carried, the placer becomes the camera focus and the lamp leaves the
            // room's objects.
            Assert.Same(ItemPlacer.ActivePlacer, host.OnGameThread(() => Room.CameraFocusEntity));
            Assert.Empty(host.OnGameThread(() => Room.CurrentRoom.GetRoomObjects().OfType<Lamp>()));
            // More than 20 pixels at game scale, so the lamp clearly moved.
            finger.Hold("Right", () => lamp.X > placedX + PixGame.PixelScale * 20, 5);
            finger.Tap("Item");
            float x = host.OnGameThread(() => Room.CurrentRoom.GetRoomObjects().OfType<Lamp>().Single().X);
            Assert.True(x > placedX + PixGame.PixelScale * 20);

            // The toggle leaves the mode: the arrows go, and the girl walks again.
            finger.Tap("Decorate");
            Assert.Null(host.OnGameThread(() => Finger.FindButton(PixGame.Instance.UserInterface.RootUIElement, "Up")));
            float girlX = host.OnGameThread(() => Room.Player.X);
            finger.Hold("Right", () => Room.Player.X > girlX, 2);

            // Exiting and then starting again stands in for a restart, so the lamp's X and the
            // reduced stock must come back from the saves.
            host.OnGameThread(() => PixGame.Instance.Exiting());
            Start(null);
            Assert.Equal(x, host.OnGameThread(() => Room.CurrentRoom.GetRoomObjects().OfType<Lamp>().Single().X));
            Assert.Equal(ExampleRoom.Lamps - 1, host.OnGameThread(() => ItemInventory.Instance.GetAvailable("Lamp")));
            finger.Tap("Decorate");
            Assert.True(host.OnGameThread(() => Room.ItemCursorIsVisible));
        }
    }
}
