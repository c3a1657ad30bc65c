/*
 * Objects for the bedtime puzzle. A Screwdriver breaks the SatteliteDish, which breaks the TV,
 * puts Dad to sleep, moves the time of day toward evening and leaves the dish sparking now and
 * then. Bed checks a fixed series of noise sources across rooms, and the first one still active
 * blocks sleep with a line. The first time they all pass, a scripted nightfall runs through
 * chained SayText callbacks and adds new noise. Once those are dealt with, the game ends.
 * BrotherBed only shows the brother's states and a look-at line.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class SatteliteDish : InteractableEntity
    {
        private bool broken;

        /// <summary>
        /// Three spark colours with equal weight, so each of the three chosen particles has the
        /// same chance of each colour.
        /// </summary>
        private static RandomBucket<PixColor> colors = new RandomBucket<PixColor>(
            PixGame.Random)
            .Add(new PixColor(255, 255, 0, 255), 1)
            .Add(new PixColor(255, 0, 0, 255), 1)
            .Add(new PixColor(255, 100, 0, 255), 1);

        public override string ActionString
        {
            // The bare-hand action is offered only before the dish is broken and only with an
            // empty hand.
            get { return broken ? null : InGame.Instance.Player.Item == null ? "Short out TV Antenna" : null; }
        }

        public SatteliteDish()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("SatteliteDish"), 8 * PixGame.PixelScale, 10 * PixGame.PixelScale);
            Animation.AddSequence("Working", new int[]{0}, 0, false);
            // The "Spark" particle type is registered when a dish is built, so Spark can emit it
            // by name. Speeds and gravity are multiplied by PixelScale so motion matches the drawn
            // size.
            InGame.Instance.PixelParticleSystem.AddParticleType("Spark", new SimplePhysicsParticle() {
                Frames = new int[]{0},
                Duration = 1,
                DurationRand = 0.5f,
                DX =15 * PixGame.PixelScale,
                DY = -30 * PixGame.PixelScale,
                VelocityRand = 15 * PixGame.PixelScale,
                Gravity = 144 * PixGame.PixelScale,
                Fade = true
            });
        }

        public override bool CanItemInteract(InventoryItem item)
        {
            // Any item is offered while the dish is intact, so a wrong tool reaches the "That
            // won't work!" reply. Only a Screwdriver succeeds.
            return !broken;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return broken ? null : "Short out Antenna with " + item.Name;
        }

        public override bool Interact(RoomObject entity)
        {
            // A bare-hand interaction with the intact dish only asks for a tool.
            if (!broken)
            {
                InGame.Instance.Player.SayText("With what?", 2f);
                return false;
            }
            else
            {
                return base.Interact(entity);
            }
        }

        public override bool ItemInteract(InventoryItem item)
        {
            if (!broken && item is Screwdriver)
            {
                if (AppStore.AchievementInterface != null)
                {
                    AppStore.AchievementInterface.AwardAchievement("DishBroken");
                }
                InGame.Instance.Player.Item = null;
                broken = true;
                PlaySound("SatteliteBreak");
                Spark();
                Spark();
                InGame.Instance.Player.SayText("Ha! No more\nTV signals tonight!");
                // The as-casts are used without null checks, so this relies on rooms named
                // "LivingRoom" and "FrontYard" existing with those types.
                LivingRoom livingRoom = InGame.Instance.GetRoom("LivingRoom") as LivingRoom;
                livingRoom.TV.Break();
                livingRoom.Dad.Sleep();
                // The target time of day becomes 18 and the speed of change drops to 0.1.
                AloneRoom.DesiredTimeOfDay = 18;
                AdventureGameState.Instance.TimeOfDaySpeed = 0.1f;
                FrontYard frontYard = InGame.Instance.GetRoom("FrontYard") as FrontYard;
                // If the neighbour is still mowing, the front yard's line changes to fit the
                // darker hour.
                if (frontYard.Neighbor.Lawnmower.On)
                {
                    frontYard.PlayerSayText = "It's getting dark and\nhe's *still* mowing...";
                }
                return true;
            }
            else
            {
                InGame.Instance.Player.SayText("That won't work!", 2f);
                return false;
            }
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Animation.PlaySequence("Working");
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (broken)
            {
                // After the break, each Update has a small chance, against a 0.02 threshold, of an
                // extra spark.
                if (PixGame.Random.Next() < 0.02f)
                {
                    Spark();
                }
            }
        }

        private void Spark()
        {
            // Sparks show and sound only when the dish's room is the current room. A dish in
            // another room stays silent.
            if (InGame.Instance.CurrentRoom == Room)
            {
                PlaySound("Spark");
                for (int i = 0; i < 3; i++)
                {
                    // Three particles are emitted 7 source pixels across and 2 down from the dish,
                    // at a depth 0.01 below it.
                    InGame.Instance.PixelParticleSystem.Emit("Spark", X + PixGame.PixelScale * 7, Y + PixGame.PixelScale * 2, Depth - 0.01f, colors.Choose());
                }
            }
        }
    }

    public class Bed : InteractableEntity
    {
        public Bed()
        {
            PixImage sheetImage = PixGame.Instance.GetImage("Bed");
            Animation = new PixAnimation(sheetImage, PixGame.PixelScale * 22,
                PixGame.PixelScale * 14);
            Animation.AddSequence("Default", new int[]{0}, 0, false);
            Animation.AddSequence("GirlSleep", new int[]{1, 2}, 0.6f, false);
            ActionString = "Go to Bed";
        }

        public override bool Interact(RoomObject entity)
        {
            if (!(entity is AlonePlayer))
            {
                return false;
            }
            // The checks run in a fixed order: kittens, TV broken, mower, Mom distracted, brother
            // in bed, clock, TV on, sink. The first one still active returns false with its line,
            // so the player hears one problem at a time.
            foreach (Kitten kitten in InGame.Instance.Kittens)
            {
                if (!kitten.Sleeping)
                {
                    InGame.Instance.Player.SayText("Not with those\nkittens meowing!", 2f);
                    return false;
                }
            }
            if (!((LivingRoom)InGame.Instance.GetRoom("LivingRoom")).TV.Broken)
            {
                InGame.Instance.Player.SayText("The TV will keep\nme from sleeping!", 2f);
                return false;
            }
            if (((FrontYard)InGame.Instance.GetRoom("FrontYard")).Neighbor.Lawnmower.On)
            {
                InGame.Instance.Player.SayText("I can't sleep with\nMr. Peabody mowing!", 2f);
                return false;
            }
            if (!((Kitchen)InGame.Instance.GetRoom("Kitchen")).Mom.Distracted)
            {
                InGame.Instance.Player.SayText("Not while Mom is still\nyapping on the phone!", 2f);
                return false;
            }
            if (!Brother.Instance.InBed)
            {
                InGame.Instance.Player.SayText("I need to get my little\nbrother to bed first.", 2f);
                return false;
            }
            if (((DiningRoom)InGame.Instance.GetRoom("DiningRoom")).Clock.Ticking)
            {
                InGame.Instance.Player.SayText("That clock will\ndrive me nuts!", 2f);
                return false;
            }
            if (((LivingRoom)InGame.Instance.GetRoom("LivingRoom")).TV.On)
            {
                InGame.Instance.Player.SayText("I can still hear static\nfrom the TV!", 2f);
                return false;
            }
            if (((Kitchen)InGame.Instance.GetRoom("Kitchen")).Sink.On)
            {
                InGame.Instance.Player.SayText("Oops - I left the\nsink running!", 2f);
                return false;
            }
            // The first time everything is quiet, Howling is false and the nightfall script runs.
            // It ends by setting Howling to true, so later calls go to the branches below.
            if (!MrPickles.Instance.Howling)
            {
                // The player stays frozen through the whole chain and is only unfrozen in the last
                // callback.
                AdventureGameState.Instance.Player.Freeze();
                AdventureGameState.Instance.Player.SayText("Ahhh...\nSweet silence!", 2f, () => {
                    AloneRoom.DesiredTimeOfDay = 22;
                    AdventureGameState.Instance.TimeOfDaySpeed = 1;
                    InGame.Instance.FadeOut(3f);
                    // Saying empty text for 4 seconds works as a delay. The scene is changed in
                    // its callback while the screen is faded out.
                    AdventureGameState.Instance.Player.SayText("", 4f, () => {
                        // Mom and the neighbour are replaced by the meditating mom and slippers in
                        // the parents' bedroom, 79 and 100 source pixels across at floor height.
                        // The hallway line is updated to match.
                        Peabody.Instance.Room.RemoveObject(Peabody.Instance);
                        Mom.Instance.Room.RemoveObject(Mom.Instance);
                        MomMeditating momMeditating = new MomMeditating();
                        momMeditating.Room = InGame.Instance.GetRoom("BedroomParents");
                        momMeditating.Room.AddObject(momMeditating, PixGame.PixelScale * 79, momMeditating.Room.FloorMid);
                        momMeditating.Room.AddObject(new Slippers(), PixGame.PixelScale * 100, momMeditating.Room.FloorMid);
                        InGame.Instance.GetRoom("Hallway").PlayerSayText = "Argh! Mom's playing her\nmeditation music!";
                        Moon moon = new Moon();
                        moon.X = PixGame.Instance.ScreenWidth * 0.25f;
                        moon.Y = PixGame.Instance.ScreenHeight * 0.25f;
                        // Anything MrPickles was holding is removed from his room and his hand is
                        // cleared.
                        if (MrPickles.Instance.Item != null)
                        {
                            MrPickles.Instance.Room.RemoveObject(MrPickles.Instance.Item);
                            MrPickles.Instance.Item = null;
                        }
                        Scene.AddObject(moon);
                        PhoneDock.Instance.Dock();
                        InGame.Instance.FadeIn(2f);
                        AdventureGameState.Instance.Player.SayText("Huh?", 2f, () => {
                            MrPickles.Instance.Howling = true;
                            AdventureGameState.Instance.Player.SayText("Nooo... More noise!", 4f, () => {
                                AdventureGameState.Instance.Player.Unfreeze();
                            });
                        });
                    });
                });
                return true;
            }
            else if (MrPickles.Instance.Howling && !MrPickles.Instance.Covered)
            {
                InGame.Instance.Player.SayText("I've got to do something\nabout that howling!");
                return false;
            }
            else if (PhoneDock.Instance.MusicOn)
            {
                InGame.Instance.Player.SayText("That music might put Mom to sleep,\nbut it's just too smooth for me!");
                return false;
            }
            else
            {
                // With every check passed, the sleep animation plays, an achievement ID is chosen
                // by store type, and the game ends.
                Animation.PlaySequence("GirlSleep");
                if (AppStore.AchievementInterface != null)
                {
                    if (AppStore.StoreType == EAppStore.Vita)
                    {
                        AppStore.AchievementInterface.AwardAchievement("0");
                    }
                    else
                    {
                        AppStore.AchievementInterface.AwardAchievement("GoToBed");
                    }
                }
                InGame.Instance.EndGame();
                return true;
            }
        }
    }

    public class BrotherBed : InteractableEntity
    {
        public override string LookAtString
        {
            // Shows a look-at line for any sequence other than "Default", meaning the brother is
            // in bed.
            get { return (Animation.CurrentSequence.Name != "Default") ? "I finally got him to bed!" : null; }
        }

        public BrotherBed()
        {
            PixImage sheetImage = PixGame.Instance.GetImage("BrotherBed");
            Animation = new PixAnimation(sheetImage, PixGame.PixelScale * 19,
                PixGame.PixelScale * 13);
            Animation.AddSequence("Default", new int[]{0}, 0, false);
            Animation.AddSequence("BrotherInBed", new int[]{1}, 0, false);
            // The asleep sequence steps through frames 1 and 2 once, 0.15 per frame, without
            // looping.
            Animation.AddSequence("BrotherAsleep", new int[]{1, 2}, 0.15f, false);
            Name = "Brother";
        }
    }
}
