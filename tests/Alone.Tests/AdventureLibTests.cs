/*
 * Exercises the adventure library on a running game. Each test starts a new game with the Player
 * helper, places the girl with StandAt or StandIn, and presses buttons with Tap. It then checks
 * game objects, reading and changing them through host.OnGameThread, waiting with host.WaitUntil
 * (a condition and a limit) or stepping with player.Frames. Several tests add their own doors,
 * rooms, items or game states on top of the started world. Three of them use a finally block to
 * put back what they change outside the new game: a save key, the camera and current room, and the
 * hi-score keys with the font table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdventureLib;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    /// <summary>
    /// xUnit runs the classes of the "Game" collection one after another, not in parallel, and
    /// passes each one the GameHost that the collection provides. It builds a new instance of this
    /// class, and so a new Player, for each test.
    /// </summary>
    [Collection("Game")]
    public class AdventureLibTests
    {
        private readonly GameHost host;
        private readonly Player player;

        public AdventureLibTests(GameHost host)
        {
            this.host = host;
            player = new Player(host);
        }

        /// <summary>
        /// Reads PixGame's private font table by reflection on the running PixGame.Instance. The
        /// hi-score test adds to this table and removes only what it added.
        /// </summary>
        private static Dictionary<string, PixFont> Fonts
        {
            get { return (Dictionary<string, PixFont>) typeof(PixGame).GetField("fonts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PixGame.Instance); }
        }

        /// <summary>
        /// True while the named room holds obj. As the fridge test shows, an item held by the girl
        /// or shut in a closed container reads false.
        /// </summary>
        private bool InRoom(RoomObject obj, string roomName)
        {
            return host.OnGameThread(() => Player.Game.GetRoom(roomName).ContainsObject(obj));
        }

        /// <summary>
        /// Follows the steak from a closed fridge into the girl's hand and back. It can't be taken
        /// while the fridge is shut, and it shows in the Kitchen while the fridge is open. It
        /// leaves the room when taken or when the fridge closes. When put back, it lies with its
        /// bottom at the fridge's ItemYOffset.
        /// </summary>
        [Fact]
        public void ItemIsTakenFromAnOpenedContainerCarriedWithAFullHandAndPutBack()
        {
            player.NewGame();
            Fridge fridge = player.Find<Fridge>("Kitchen");
            Steak steak = host.OnGameThread(() => (Steak) fridge.Item);

            player.StandAt(fridge);
            // With the fridge still shut, Item takes nothing.
            player.Tap("Item");
            Assert.Null(host.OnGameThread(() => Player.Girl.Item));

            player.Tap("Interact");
            Assert.True(host.OnGameThread(() => fridge.Open));
            Assert.True(InRoom(steak, "Kitchen"));
            player.Tap("Item");
            Assert.Same(steak, host.OnGameThread(() => Player.Girl.Item));
            Assert.Null(host.OnGameThread(() => fridge.Item));
            Assert.False(InRoom(steak, "Kitchen"));
            // The depth and priority the steak has while she first holds it; the last assertion
            // expects the same pair after it has been put back and taken again.
            var own = host.OnGameThread(() => (steak.Depth, steak.CollisionPriority));

            Screwdriver screwdriver = player.Find<Screwdriver>("AtticRight");
            player.StandAt(screwdriver);
            player.Tap("Item");
            // With the steak in hand, the screwdriver stays in its room and she says why.
            Assert.Equal("My hands are full!", player.Said);
            Assert.Same(steak, host.OnGameThread(() => Player.Girl.Item));
            Assert.True(InRoom(screwdriver, "AtticRight"));

            player.StandAt(fridge);
            player.Tap("Item");
            Assert.Null(host.OnGameThread(() => Player.Girl.Item));
            Assert.Same(steak, host.OnGameThread(() => fridge.Item));
            Assert.True(InRoom(steak, "Kitchen"));
            // Put back, the steak's bottom edge (Y + Height) is at fridge.Y + ItemYOffset.
            Assert.Equal(host.OnGameThread(() => fridge.Y + fridge.ItemYOffset), host.OnGameThread(() => steak.Y + steak.Height));

            player.Tap("Interact");
            Assert.False(host.OnGameThread(() => fridge.Open));
            Assert.False(InRoom(steak, "Kitchen"));
            // Closing takes the steak out of the room, but the steak still records the fridge as
            // its Container.
            Assert.Same(fridge, host.OnGameThread(() => steak.Container));

            // Opened again, the steak comes out with its own depth and priority.
            player.Tap("Interact");
            player.Tap("Item");
            Assert.Equal(own, host.OnGameThread(() => (steak.Depth, steak.CollisionPriority)));
        }

        [Fact]
        public void ItemDroppedWhileWalkingKeepsHerMomentumFallsAndLands()
        {
            player.NewGame();
            Screwdriver screwdriver = player.Find<Screwdriver>("AtticRight");
            player.StandAt(screwdriver);
            player.Tap("Item");
            Assert.Same(screwdriver, host.OnGameThread(() => Player.Girl.Item));

            // She walks toward StartX + 100 * PixelScale. The drop waits until her DX exceeds 10 *
            // PixelScale and she has passed StartX + 30 * PixelScale, so she is well into her
            // stride.
            host.OnGameThread(() => Player.Girl.GoToX(Player.Girl.Room.StartX + PixGame.PixelScale * 100));
            host.WaitUntil(() => Player.Girl.DX > PixGame.PixelScale * 10 && Player.Girl.X > Player.Girl.Room.StartX + PixGame.PixelScale * 30, 5);
            player.Tap("Item");
            Assert.Null(host.OnGameThread(() => Player.Girl.Item));
            Assert.True(InRoom(screwdriver, "AtticRight"));
            float droppedX = host.OnGameThread(() => Player.Girl.MidX);
            // Its bottom starts above FloorMid, so it has to fall to land.
            Assert.True(host.OnGameThread(() => screwdriver.BoundingBox.Bottom < screwdriver.Room.FloorMid));

            // It counts as landed once both DX and DY are zero; its bottom must then be on
            // FloorMid.
            host.WaitUntil(() => screwdriver.DX == 0 && screwdriver.DY == 0, 10);
            Assert.Equal(host.OnGameThread(() => screwdriver.Room.FloorMid), host.OnGameThread(() => screwdriver.Y + screwdriver.Height));
            // It ends more than 5 * PixelScale beyond her MidX at the drop, which shows it kept
            // her positive DX.
            Assert.True(host.OnGameThread(() => screwdriver.MidX) > droppedX + PixGame.PixelScale * 5);
        }

        [Fact]
        public void LockedDoorRefusesTheGirlUntilHerKeyUnlocksIt()
        {
            const string saveName = "AdventureLibTestsLockedDoor";
            player.NewGame();
            // A LockedDoor 50 * PixelScale into AtticRight, with the Clock Key as its key and
            // saveName for its saved state. It is linked both ways to a plain door 90 * PixelScale
            // into AtticLeft.
            LockedDoor locked = host.OnGameThread(() =>
            {
                Room attic = Player.Game.GetRoom("AtticRight");
                Room other = Player.Game.GetRoom("AtticLeft");
                var door = new LockedDoor { Key = "Clock Key", SaveStateName = saveName, X = attic.StartX + PixGame.PixelScale * 50 };
                var otherDoor = new Door { X = other.StartX + PixGame.PixelScale * 90 };
                attic.AddObject(door, attic.FloorBack);
                other.AddObject(otherDoor, other.FloorBack);
                door.OtherDoor = otherDoor;
                otherDoor.OtherDoor = door;
                return door;
            });

            // The finally deletes whatever was stored under saveName, whatever the outcome of the
            // test.
            try
            {
                player.StandAt(player.Find<ClockKey>("BedroomParents"));
                player.Tap("Item");
                Assert.IsType<ClockKey>(host.OnGameThread(() => Player.Girl.Item));

                player.StandAt(locked);
                // While locked, the door keeps her in AtticRight and she says it is locked.
                player.Tap("Interact");
                Assert.Equal("AtticRight", host.OnGameThread(() => Player.Girl.Room.Name));
                Assert.Equal("It is locked.", player.Said);

                // Using the held key on the door unlocks it, uses up the key, and leaves false
                // under saveName.
                player.Tap("Item");
                Assert.False(host.OnGameThread(() => locked.Locked));
                Assert.Null(host.OnGameThread(() => Player.Girl.Item));
                Assert.False(host.OnGameThread(() => PixSaveState.GetBool(saveName, true)));

                // Once unlocked, the door takes her through to its partner's room.
                player.Tap("Interact");
                Assert.Equal("AtticLeft", host.OnGameThread(() => Player.Girl.Room.Name));
            }
            finally
            {
                host.OnGameThread(() => PixSaveState.DeleteKey(saveName));
            }
        }

        /// <summary>
        /// Takes any held item used on it, and says so.
        /// </summary>
        private class Stand : InteractableEntity
        {
            /// <summary>
            /// Set by ItemInteract, so the test can tell which of the two targets took the
            /// screwdriver.
            /// </summary>
            public bool Used;

            public Stand() : base("Steak")
            {
                CollisionPriority = 0.5f;
            }

            public override bool CanItemInteract(InventoryItem item) { return true; }

            public override bool ItemInteract(InventoryItem item) { Used = true; return true; }
        }

        /// <summary>
        /// An item lying on the floor that takes any held item used on it, and says so.
        /// </summary>
        private class Tray : InventoryItem
        {
            public bool Used;

            public Tray() : base("Steak")
            {
                // 0.6, against the stand's 0.5.
                CollisionPriority = 0.6f;
            }

            public override bool CanItemInteract(InventoryItem item) { return true; }

            public override bool ItemInteract(InventoryItem item) { Used = true; return true; }
        }

        [Fact]
        public void HeldItemIsUsedOnTheNearbyThingOrItemOfHigherPriority()
        {
            player.NewGame();
            player.StandAt(player.Find<Screwdriver>("AtticRight"));
            player.Tap("Item");
            var (stand, tray) = host.OnGameThread(() =>
            {
                Room room = Player.Girl.Room;
                // Both targets share the girl's MidX and stand on FloorMid, so both are in reach.
                // Only the tray, whose priority is higher, may take the screwdriver.
                var near = (new Stand { MidX = Player.Girl.MidX }, new Tray { MidX = Player.Girl.MidX });
                room.AddObject(near.Item1, room.FloorMid);
                room.AddObject(near.Item2, room.FloorMid);
                return near;
            });
            // Five frames pass between adding the targets and the tap.
            player.Frames(5);

            // The held screwdriver's priority is below the stand's, the tray's above it.
            player.Tap("Item");
            Assert.True(host.OnGameThread(() => tray.Used));
            Assert.False(host.OnGameThread(() => stand.Used));
        }

        /// <summary>
        /// The interior lies 3 room widths and 5 room heights from the origin, in a zone added just
        /// for it. Sky colour and camera are checked there, in a zone that has no room at the
        /// origin.
        /// </summary>
        [Fact]
        public void CameraAndSkyWorkInAZoneWithNoRoomAtTheOrigin()
        {
            player.NewGame();
            host.OnGameThread(() =>
            {
                InGame game = Player.Game;
                Room house = game.CurrentRoom;
                // An interior placed away from the house, in a zone of its own.
                var interior = new Room("AdventureLibTestsInterior", 3 * Room.RoomWidth, 5 * Room.RoomHeight, "Bedroom");
                game.AddZone(new Zone { Name = interior.Zone });
                game.GetZone(interior.Zone).AddRoom(interior);
                // An entity above it, in no room, that the camera is centred on.
                var marker = new Steak { MidX = interior.MidX, Y = interior.StartY - PixGame.PixelScale * 100 };
                try
                {
                    game.SetRoom(interior);
                    Assert.Equal(game.GetSkyColorPercent(1), game.GetSkyColor(0));

                    game.CenterCameraOnEntity = true;
                    game.CameraFocusEntity = marker;
                    game.MoveCameraInstantly = true;
                    game.UpdateCamera();
                    // The camera centres X on the marker, e.g. CameraX = marker.MidX - ScreenWidth
                    // / 2. CameraY stays at the interior's StartY even though the marker is 100 *
                    // PixelScale above it.
                    Assert.Equal((marker.MidX - PixGame.Instance.ScreenWidth / 2, interior.StartY), (game.Scene.CameraX, game.Scene.CameraY));
                }
                finally
                {
                    // Points the camera back at the girl and makes the previously current room
                    // current again, so later tests start from the usual view.
                    game.CenterCameraOnEntity = false;
                    game.CameraFocusEntity = Player.Girl;
                    game.SetRoom(house);
                }
            });
        }

        /// <summary>
        /// After three frames, an unpowered CabinetBadger whose "ArcadeBadger" game state is a
        /// plain PixGameState must show the "Off" sequence as its attract image.
        /// </summary>
        [Fact]
        public void ArcadeCabinetWithoutAHiScoreTableIsSwitchedOff()
        {
            player.NewGame();
            ArcadeCabinet cabinet = host.OnGameThread(() =>
            {
                // The cabinet's game keeps no table of scores.
                PixGame.Instance.AddGameState("ArcadeBadger", new PixGameState());
                var added = new CabinetBadger { HasPower = false };
                Player.Girl.Room.AddObject(added, PixGame.PixelScale * 40, Player.Girl.Room.FloorMid);
                return added;
            });
            player.Frames(3);
            Assert.Equal("Off", host.OnGameThread(() => cabinet.AttractImage.Animation.CurrentSequence.Name));
        }

        /// <summary>
        /// Each case places Brother in startRoom at startX * PixelScale on the floor, with his
        /// behaviors cleared and doors openable. It then asks FindObjectBehavior for the named
        /// object, and the find action records his MidX. The test passes if the action runs within
        /// the limit while he is in the target's room, within 5 * PixelScale of its FindXPosition.
        /// </summary>
        [Theory]
        [InlineData("Bedroom", 60, "Kitty Bed")]
        [InlineData("Hallway", 100, "Mirror")]
        public void FindObjectWalksBrotherThroughTheSideDoorToTheTargetAndRunsTheFindAction(string startRoom, float startX, string targetName)
        {
            player.NewGame();
            player.StandIn(startRoom, 10);
            // The target is the first object with that name across all rooms.
            RoomObject target = host.OnGameThread(() => Player.Game.AllRooms.SelectMany(r => r.GetRoomObjects()).First(o => o.Name == targetName));
            float? foundAt = null;
            host.OnGameThread(() =>
            {
                Brother brother = Brother.Instance;
                brother.ClearBehaviors();
                brother.CanOpenDoors = true;
                brother.Room = Player.Game.GetRoom(startRoom);
                brother.MidX = brother.Room.StartX + PixGame.PixelScale * startX;
                // Y = FloorMid - Height puts his feet on the floor line.
                brother.Y = brother.Room.FloorMid - brother.Height;
                ((FindObjectBehavior) brother.GetBehavior("FindObject")).StartFindObject(target, () => foundAt = brother.MidX, false);
            });

            host.WaitUntil(() => foundAt != null, 10);
            Assert.Same(target.Room, host.OnGameThread(() => Brother.Instance.Room));
            Assert.InRange(foundAt.Value, host.OnGameThread(() => target.FindXPosition) - PixGame.PixelScale * 5, host.OnGameThread(() => target.FindXPosition) + PixGame.PixelScale * 5);
        }

        /// <summary>
        /// When the bed can't be reached, the find action must still run. The ActorBehavior it
        /// pushes must leave him where he was, with zero Acceleration, five frames later.
        /// </summary>
        [Fact]
        public void FindObjectWithNoWayToTheTargetRunsTheFindActionAndLeavesBrotherStanding()
        {
            player.NewGame();
            player.StandIn("Hallway", 10);
            bool found = false;
            host.OnGameThread(() =>
            {
                // His room opens only through its door, which he can't open yet.
                RoomObject bed = ((BedroomBrother) Player.Game.GetRoom("BedroomBrother")).BrotherBed;
                Brother brother = Brother.Instance;
                brother.ClearBehaviors();
                brother.Room = Player.Game.GetRoom("Hallway");
                brother.MidX = brother.Room.StartX + PixGame.PixelScale * 100;
                brother.Y = brother.Room.FloorMid - brother.Height;
                ((FindObjectBehavior) brother.GetBehavior("FindObject")).StartFindObject(bed, () =>
                {
                    found = true;
                    brother.PushBehavior(new ActorBehavior());
                }, false);
            });

            host.WaitUntil(() => found, 10);
            // His MidX when the action ran, compared with his MidX five frames on.
            float foundX = host.OnGameThread(() => Brother.Instance.MidX);
            player.Frames(5);
            Assert.Equal((foundX, 0f), host.OnGameThread(() => (Brother.Instance.MidX, Brother.Instance.Acceleration)));
        }

        /// <summary>
        /// One door has no OtherDoor and stands at the girl's MidX; the other points to it.
        /// Interacting with the lone door leaves the girl in AtticRight. The linked door's Interact
        /// with the screwdriver returns true, but the screwdriver stays in AtticRight.
        /// </summary>
        [Fact]
        public void DoorsWithoutAPartnerOrForAnEntityThatDoesNotWalkStayPut()
        {
            player.NewGame();
            player.StandIn("AtticRight", 60);
            Screwdriver screwdriver = player.Find<Screwdriver>("AtticRight");
            (Door single, Door linked) = host.OnGameThread(() =>
            {
                Room attic = Player.Game.GetRoom("AtticRight");
                var door = new Door { X = Player.Girl.MidX };
                var toIt = new Door { X = attic.StartX + PixGame.PixelScale * 100, OtherDoor = door };
                attic.AddObject(door, attic.FloorBack);
                attic.AddObject(toIt, attic.FloorBack);
                return (door, toIt);
            });

            player.StandAt(single);
            player.Tap("Interact");
            Assert.Equal("AtticRight", host.OnGameThread(() => Player.Girl.Room.Name));

            Assert.True(host.OnGameThread(() => linked.Interact(screwdriver)));
            Assert.True(InRoom(screwdriver, "AtticRight"));
        }

        /// <summary>
        /// After she enters his room at 100 * PixelScale, Brother must switch to
        /// FollowAndTalkBehavior and stop (DX 0) within 6 * PixelScale of her MidX - 15 *
        /// PixelScale. He must then speak one of his six chatter lines.
        /// </summary>
        [Fact]
        public void BrotherWokenInHisRoomFollowsTheGirlToHerSideAndChatters()
        {
            player.NewGame();
            player.StandIn("BedroomBrother", 100);

            host.WaitUntil(() => Brother.Instance.CurrentBehavior is FollowAndTalkBehavior && Brother.Instance.DX == 0 &&
                Math.Abs(Player.Girl.MidX - PixGame.PixelScale * 15 - Brother.Instance.MidX) < PixGame.PixelScale * 6, 10);
            host.WaitUntil(() => Brother.Instance.Speaking, 30);
            Assert.Contains(host.OnGameThread(() => Brother.Instance.TextBubble.Text.Text),
                new[] { "Hi Sis!", "What are you doing?", "Wanna play?", "Running is fun!", "Let's race!", "I'm the fastest!" });
        }

        /// <summary>
        /// Moves the pyjamas from his bedroom onto the Porch floor at 40 * PixelScale and sets
        /// Brother wandering from their MidX. He must pick them up within the limit, after which
        /// they leave the Porch and his bubble names them.
        /// </summary>
        [Fact]
        public void WanderingBrotherPicksUpTheItemHeRunsIntoAndSaysSo()
        {
            player.NewGame();
            host.WaitUntil(() => !Player.Girl.Speaking, 10);
            player.StandIn("Porch", 100);
            Pyjamas pyjamas = player.Find<Pyjamas>("BedroomBrother");
            host.OnGameThread(() =>
            {
                Room porch = Player.Game.GetRoom("Porch");
                pyjamas.Room.RemoveObject(pyjamas);
                pyjamas.X = porch.StartX + PixGame.PixelScale * 40;
                pyjamas.Y = porch.FloorMid - pyjamas.Height;
                porch.AddObject(pyjamas);
                Brother.Instance.Room = porch;
                Brother.Instance.MidX = pyjamas.MidX;
                Brother.Instance.Y = porch.FloorMid - Brother.Instance.Height;
                Brother.Instance.StartWander();
            });

            host.WaitUntil(() => Brother.Instance.Item == pyjamas, 5);
            Assert.False(InRoom(pyjamas, "Porch"));
            Assert.Equal("Cool, some Dirty Pyjamas!", host.OnGameThread(() => Brother.Instance.TextBubble.Text.Text));
        }

        /// <summary>
        /// An arcade game with a default table, as a game built on HiScoreGameState declares it.
        /// </summary>
        private class TestArcade : HiScoreGameState
        {
            /// <summary>
            /// The keys the hi-score test deletes afterwards all start with this first argument,
            /// AdventureLibTests.
            /// </summary>
            public TestArcade() : base("AdventureLibTests", "Test Arcade", 64, 48)
            {
                // Five default entries, all named AAA, from 500 down to 100.
                defaultHiScores = new[] { 500, 400, 300, 200, 100 }.Select(s => new HiScore { Name = "AAA", Score = s }).ToArray();
            }
        }

        /// <summary>
        /// From the defaults 500, 400, 300, 200, 100: 350 NEW enters and pushes 100 off. 400 TIE
        /// goes above the existing 400 and pushes 200 off. 250 LOW is below the lowest score, 300,
        /// and is refused. A new TestArcade reading back the saved table must see 500 AAA, 400 TIE,
        /// 400 AAA, 350 NEW, 300 AAA, with IsPlayerScore true only for NEW.
        /// </summary>
        [Fact]
        public void HiScoresStayInDescendingOrderAndAreSavedForTheNextTable()
        {
            // The Score, Name and IsPlayerScore keys of the five rows, fifteen in all, for example
            // AdventureLibTests0Score.
            string[] keys = Enumerable.Range(0, 5).SelectMany(i => new[] { "Score", "Name", "IsPlayerScore" }.Select(f => "AdventureLibTests" + i + f)).ToArray();
            // The arcade text asks for the arcade font, which this game doesn't ship; the default font stands in.
            bool addedFont = host.OnGameThread(() => Fonts.TryAdd("Bitfont", PixGame.Instance.DefaultFont));
            try
            {
                var scores = host.OnGameThread(() =>
                {
                    var arcade = new TestArcade();
                    arcade.InitializeScores();
                    Assert.True(arcade.AddScore(350, "NEW", true));
                    Assert.True(arcade.AddScore(400, "TIE", false));
                    Assert.False(arcade.AddScore(250, "LOW", true));

                    // A second instance reads back what the first one saved.
                    var reloaded = new TestArcade();
                    reloaded.InitializeScores();
                    return reloaded.HiScores;
                });

                Assert.Equal(new[] { 500, 400, 400, 350, 300 }, scores.Select(s => s.Score));
                Assert.Equal(new[] { "AAA", "TIE", "AAA", "NEW", "AAA" }, scores.Select(s => s.Name));
                Assert.Equal(new[] { false, false, false, true, false }, scores.Select(s => s.IsPlayerScore));
            }
            finally
            {
                host.OnGameThread(() =>
                {
                    Array.ForEach(keys, PixSaveState.DeleteKey);
                    // TryAdd returned false if a Bitfont was already present, and in that case the
                    // font is left in place.
                    if (addedFont)
                    {
                        Fonts.Remove("Bitfont");
                    }
                });
            }
        }
    }
}
