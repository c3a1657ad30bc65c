using System;
using System.Linq;
using AdventureLib;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    /// <summary>
    /// Going to bed, the game's goal: each noise left keeps the girl up, a quiet house brings the
    /// night with two more noises, and once they stop too the game ends.
    /// </summary>
    [Collection("Game")]
    public class WinTests
    {
        private readonly GameHost host;
        private readonly Player player;

        public WinTests(GameHost host)
        {
            this.host = host;
            player = new Player(host);
        }

        /// <summary>
        /// Quiets the day's noises, in the order Bed.Interact checks them, through the noisy
        /// objects' own members.
        /// </summary>
        private static readonly Action[] quiet =
        {
            () => Player.Game.Kittens.ForEach(kitten => kitten.Sleep()),
            () =>
            {
                TV.Instance.Break();
                TV.Instance.Dad.Sleep();
            },
            () => Peabody.Instance.Lawnmower.On = false,
            () => Mom.Instance.DrinkWine(),
            () => Brother.Instance.InBed = true,
            () =>
            {
                GrandfatherClock clock = ((DiningRoom)Player.Game.GetRoom("DiningRoom")).Clock;
                clock.ItemInteract(new ClockKey());
                clock.Interact(Player.Girl);
                clock.Interact(Player.Girl);
            },
            () => TV.Instance.Interact(Player.Girl),
            () => ((Kitchen)Player.Game.GetRoom("Kitchen")).Sink.Interact(Player.Girl),
        };

        /// <summary>
        /// A new day with the kitchen tap also running, the first count noises quieted, then
        /// "Go to Bed".
        /// </summary>
        private void GoToBedWithQuieted(int count)
        {
            player.NewGame();
            host.OnGameThread(() =>
            {
                ((Kitchen)Player.Game.GetRoom("Kitchen")).Sink.Interact(Player.Girl);
                foreach (Action action in quiet.Take(count))
                {
                    action();
                }
            });
            player.StandAt(player.Find<Bed>("Bedroom"));
            player.Tap("Interact");
        }

        [Theory]
        [InlineData(0, "Not with those\nkittens meowing!")]
        [InlineData(1, "The TV will keep\nme from sleeping!")]
        [InlineData(2, "I can't sleep with\nMr. Peabody mowing!")]
        [InlineData(3, "Not while Mom is still\nyapping on the phone!")]
        [InlineData(4, "I need to get my little\nbrother to bed first.")]
        [InlineData(5, "That clock will\ndrive me nuts!")]
        [InlineData(6, "I can still hear static\nfrom the TV!")]
        [InlineData(7, "Oops - I left the\nsink running!")]
        public void TheFirstNoiseLeftInTheBedsOrderKeepsTheGirlUp(int quieted, string complaint)
        {
            GoToBedWithQuieted(quieted);

            Assert.Equal(complaint, player.Said);
            Assert.False(host.OnGameThread(() => Player.Girl.Frozen));
            Assert.Equal(16, host.OnGameThread(() => AloneRoom.DesiredTimeOfDay));
        }

        [Fact]
        public void AQuietHouseBringsTheNightWhoseDogAndMusicMustStopBeforeTheEnding()
        {
            GoToBedWithQuieted(quiet.Length);
            Assert.Equal("Ahhh...\nSweet silence!", player.Said);

            host.WaitUntil(() => MrPickles.Instance.Howling && Player.Girl.CanInteract, 30);
            host.OnGameThread(() =>
            {
                Room parents = Player.Game.GetRoom("BedroomParents");
                Assert.Equal(22, AloneRoom.DesiredTimeOfDay);
                Assert.Contains(MomMeditating.Instance, parents.GetRoomObjects());
                Assert.Single(parents.GetRoomObjects().OfType<Slippers>());
                Assert.False(Player.Game.GetRoom("Kitchen").ContainsObject(Mom.Instance));
                Assert.True(PhoneDock.Instance.Docked && PhoneDock.Instance.MusicOn);
                Assert.Single(Player.Game.Scene.Objects.OfType<Moon>());
            });

            player.Tap("Interact");
            Assert.Equal("I've got to do something\nabout that howling!", player.Said);
            host.OnGameThread(() => MrPickles.Instance.AddItem(new RainCoat(), false));
            player.Tap("Interact");
            Assert.Equal("That music might put Mom to sleep,\nbut it's just too smooth for me!", player.Said);
            host.OnGameThread(() => PhoneDock.Instance.MusicOn = false);
            player.Tap("Interact");

            host.WaitUntil(() => Player.Game.Scene.Objects.OfType<EndingSequence>().Any() && Player.Game.InCredits, 5);
            Assert.False(host.OnGameThread(() => Player.Game.Scene.Objects.Contains(Player.Girl)));
            host.WaitUntil(() => Player.Game.Scene.Objects.OfType<FadeCredits>().Any(credits => !credits.Finished), 10);
            host.WaitUntil(() => !Player.Game.InCredits && Player.Game.PopupCount == 1, 20);
            Assert.Equal("Main Menu", player.ButtonText("ContinueOrBack"));
        }

        [Fact]
        public void TheWholeGameCanBeWonWithTheTouchButtons()
        {
            player.NewGame();
            Ladder ladder = player.Find<Ladder>("Backyard");
            Room laundry = host.OnGameThread(() => Player.Game.GetRoom("LaundryRoom"));

            // Mom: the wine from the garage fridge, on the kitchen table.
            Use(player.Find<Fridge>("Garage"), "Interact", "Item");
            Use(player.Find<Table>("Kitchen"), "Item");
            Check(() => Mom.Instance.Distracted, "Mom distracted");
            // The ladder, extended under the trapdoor, opens the attic; the garage lamp lights it.
            Use(ladder, "Item");
            UseAt("Hallway", 113, "Item");
            Settle(ladder);
            player.Tap("Interact"); // extend
            Use(player.Find<Lamp>("Garage"), "Item");
            UseAt("Hallway", 113, "Interact"); // climb
            UseAt("AtticRight", 80, "Item");
            Settle(player.Find<Lamp>("AtticRight"));
            player.Tap("Interact"); // light
            // Kittens: the yarn from the dark end of the attic, in the kitty bed they are lured to.
            player.Hold("Left", () => Player.Girl.Room.Name == "AtticLeft", 10);
            Use(player.Find<Yarn>("AtticLeft"), "Item");
            player.Hold("Right", () => Player.Girl.Room.Name == "AtticRight", 10);
            UseAt("AtticRight", 113, "Interact"); // climb down
            Use(player.Find<KittyBed>("Hallway"), "Item");
            Use(player.Find<SideDoor>("Bedroom"), "Interact");
            LureKittensToTheKittyBed();

            // Detergent: Brother, woken in his room, chases the RC car behind the furnace for it,
            // and drops it when the car stops.
            Use(player.Find<Cupboard>("BedroomBrother"), "Item");
            Use(player.Find<SideDoor>("LaundryRoom"), "Interact"); // as she would coming in
            UseAt("LaundryRoom", 110, "Item", "Interact"); // put the car down and drive it
            player.Hold("Left", () => Brother.Instance.Item is Detergent, 30);
            player.Hold("Right", () => Player.Game.CameraFocusEntity.X > laundry.StartX + 100 * PixGame.PixelScale
                && Brother.Instance.MidX > laundry.StartX + 45 * PixGame.PixelScale, 10); // past the furnace and the machines
            player.Tap("Interact"); // stop driving
            // A comic sits him down, before he can open and shut the machines. She hands it over
            // once the item prompt offers it to him, and where he won't sit in her way.
            Use(player.Find<ComicBook>("DiningRoom"), "Item");
            DateTime end = DateTime.Now.AddSeconds(90);
            while (!host.OnGameThread(() => Brother.Instance.Reading))
            {
                Assert.True(DateTime.Now < end, "Brother took no comic");
                player.StandAt(Brother.Instance);
                if (player.Prompt("Item") == "Give Comic to Brother" && host.OnGameThread(BrotherClearOfShelvesAndMachines))
                {
                    player.Tap("Item");
                }
                else
                {
                    player.Frames(30);
                }
            }

            // Pyjamas: washed with the detergent, dried, and put on him.
            WashingMachine washer = player.Find<WashingMachine>("LaundryRoom");
            ClothesDryer dryer = player.Find<ClothesDryer>("LaundryRoom");
            Use(player.Find<Detergent>("LaundryRoom"), "Item");
            SetTo(washer, () => washer.Open, true, "Item");
            Use(player.Find<Pyjamas>("BedroomBrother"), "Item");
            SetTo(washer, () => washer.Open, true, "Item", "Interact");
            host.WaitUntil(() => ((Pyjamas)washer.Item).Wet, 15);
            SetTo(washer, () => washer.Open, true, "Item");
            SetTo(dryer, () => dryer.Open, true, "Item", "Interact");
            host.WaitUntil(() => !((Pyjamas)dryer.Item).Wet, 15);
            SetTo(dryer, () => dryer.Open, true, "Item");
            Use(Brother.Instance, "Item");
            host.WaitUntil(() => Brother.Instance.InBed, 30);

            // TV: the attic screwdriver on the porch dish, reached with the ladder; then TV off.
            UseAt("Hallway", 113, "Interact");
            Use(player.Find<Screwdriver>("AtticRight"), "Item");
            UseAt("AtticRight", 113, "Interact");
            UseAt("Porch", 30, "Item");
            Use(ladder, "Item");
            Use(player.Find<SatteliteDish>("Porch"), "Item");
            Settle(ladder);
            player.Tap("Interact"); // extend
            Use(player.Find<Screwdriver>("Porch"), "Item");
            Use(ladder, "Interact", "Item"); // climb, short out the dish
            SetTo(TV.Instance, () => TV.Instance.On, false);
            Check(() => TV.Instance.Broken && !TV.Instance.On, "TV broken and off");
            // Mower: steak for the dog, vase filled at the sink, sprinkler on, water on the mower.
            Fridge fridge = player.Find<Fridge>("Kitchen");
            Sink sink = player.Find<Sink>("Kitchen");
            SetTo(fridge, () => fridge.Open, true, "Item");
            Use(MrPickles.Instance, "Item");
            Use(player.Find<Cupboard>("DiningRoom"), "Item");
            SetTo(sink, () => sink.On, true, "Item");
            SetTo(sink, () => sink.On, false);
            Use(player.Find<Sprinkler>("FrontYard"), "Interact");
            Use(Peabody.Instance.Lawnmower, "Item");
            Check(() => !Peabody.Instance.Lawnmower.On, "mower stopped");
            // Clock: the key from the parents' room, reached by the ladder and the back window.
            Use(ladder, "Item");
            UseAt("Backyard", 95, "Item");
            Settle(ladder);
            Array.ForEach(new[] { "Interact", "Interact", "Interact", "Interact" }, player.Tap); // extend, climb, open the window, climb in
            Use(player.Find<Cupboard>("BedroomParents"), "Item");
            UseAt("BedroomParents", 6, "Interact"); // the hallway door opens from this side only
            player.Hold("Left", () => Player.Girl.Room.Name == "Hallway", 10);
            GrandfatherClock clock = player.Find<GrandfatherClock>("DiningRoom");
            Use(clock, "Item", "Interact", "Interact");
            Check(() => !clock.Ticking, "clock stopped");

            // Bed, then the night: the raincoat over the dog house, slippers on, the music off.
            Use(player.Find<Bed>("Bedroom"), "Interact");
            host.WaitUntil(() => MrPickles.Instance.Howling && Player.Girl.CanInteract, 30);
            Use(player.Find<CoatRack>("Garage"), "Item");
            Use(MrPickles.Instance, "Item");
            Check(() => MrPickles.Instance.Covered, "dog covered");
            Use(player.Find<Slippers>("BedroomParents"), "Interact");
            Use(PhoneDock.Instance, "Interact");
            Check(() => !PhoneDock.Instance.MusicOn, "music off");
            Use(player.Find<Bed>("Bedroom"), "Interact");

            host.WaitUntil(() => Player.Game.InCredits, 5);
            host.WaitUntil(() => !Player.Game.InCredits && Player.Game.PopupCount == 1, 30);
            Assert.Equal("Main Menu", player.ButtonText("ContinueOrBack"));
        }

        /// <summary>
        /// Whether the girl, standing at any shelf or machine in Brother's room, would not touch
        /// him: holding a comic he comes before them.
        /// </summary>
        private static bool BrotherClearOfShelvesAndMachines()
        {
            Brother brother = Brother.Instance;
            return brother.Room.GetRoomObjects().OfType<ItemContainer>()
                .All(container => Math.Abs(container.MidX - brother.MidX) > (brother.Width + Player.Girl.Width) / 2);
        }

        private void Check(Func<bool> quiet, string what)
        {
            Assert.True(host.OnGameThread(quiet), what);
        }

        private void Use(RoomObject target, params string[] buttons)
        {
            player.StandAt(target);
            Array.ForEach(buttons, player.Tap);
        }

        /// <summary>
        /// Switches the target on (or open) or off with "Interact" unless it already is, then
        /// taps the other buttons.
        /// </summary>
        private void SetTo(RoomObject target, Func<bool> isOn, bool on, params string[] buttons)
        {
            player.StandAt(target);
            if (host.OnGameThread(isOn) != on)
            {
                player.Tap("Interact");
            }

            Array.ForEach(buttons, player.Tap);
        }

        private void UseAt(string roomName, float offset, params string[] buttons)
        {
            player.StandIn(roomName, offset);
            Array.ForEach(buttons, player.Tap);
        }

        private void Settle(InventoryItem dropped)
        {
            host.WaitUntil(() => dropped.DY == 0, 5);
        }

        /// <summary>
        /// The kittens hop after the girl when she is near; she leads them from the bedroom to the
        /// kitty bed, a step at a time once all awake ones have caught up.
        /// </summary>
        private void LureKittensToTheKittyBed()
        {
            float offset = 40;
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!host.OnGameThread(() => Player.Game.Kittens.All(kitten => kitten.Sleeping)))
            {
                Assert.True(DateTime.Now < end, "The kittens did not fall asleep in the kitty bed");
                player.StandIn(offset < 128 ? "Bedroom" : "Hallway", offset % 128);
                player.Frames(50);
                if (host.OnGameThread(() => Player.Game.Kittens.All(kitten => kitten.Sleeping || Math.Abs(kitten.MidX - Player.Girl.MidX) < 25 * PixGame.PixelScale)))
                {
                    offset = Math.Min(offset + 15, 128 + 90);
                }
            }
        }
    }
}
