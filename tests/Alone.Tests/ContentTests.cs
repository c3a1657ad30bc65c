/*
 * Checks that a newly started game has every resource its world refers to. It gathers the objects
 * in all rooms and in the scene, plus the items held in containers. It then lists each missing
 * backdrop or image, each animation frame outside its sprite sheet, and each moving actor with no
 * standing sequence. It also lists each unloaded sound, whether named by an object or passed as a
 * literal in the game's source. Every problem goes into one list, so a failure reports them all
 * together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AdventureLib;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class ContentTests
    {
        private readonly GameHost host;

        public ContentTests(GameHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// The sound names the game's own code passes as string literals.
        /// </summary>
        private static IEnumerable<string> SoundsInGameCode()
        {
            // Walks up from the output folder to the first ancestor that contains src/Alone. If no
            // ancestor does, GetDirectoryName reaches null and Path.Combine throws.
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "src", "Alone")))
            {
                dir = Path.GetDirectoryName(dir);
            }

            // Only .cs files directly in src/Alone are read. A call such as PlaySound("Door")
            // yields Door, but calls that pass a variable or a name with non-word characters are
            // not seen.
            return Directory.GetFiles(Path.Combine(dir, "src", "Alone"), "*.cs")
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "\\b(PlaySound|StartSound)\\(\"(\\w+)\""))
                .Select(match => match.Groups[2].Value).Distinct();
        }

        private static IEnumerable<PixAnimationSequence> Sequences(PixAnimation animation)
        {
            // PixAnimation keeps its sequences in a private dictionary, which is read here by
            // reflection.
            return ((Dictionary<string, PixAnimationSequence>) typeof(PixAnimation)
                .GetField("sequences", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(animation)).Values;
        }

        private static bool SoundLoaded(string name)
        {
            try
            {
                // A missing name surfaces as KeyNotFoundException; any other exception still fails
                // the test.
                PixGame.Instance.GetSound(name);
                return true;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// The sounds an object's own class plays by the name it holds.
        /// </summary>
        private static IEnumerable<string> SoundsOf(RoomObject obj)
        {
            // LoopingSound counts only when set. An InventoryItem reports its Sound and never a
            // BounceSound. A SideDoor's LockedSound counts only when at least one of its sides
            // can't be opened.
            if (!string.IsNullOrEmpty(obj.LoopingSound)) yield return obj.LoopingSound;
            if (obj is InventoryItem item) yield return item.Sound;
            else if (obj is MovingRoomObject moving) yield return moving.BounceSound;
            if (obj is DoorBase door) yield return door.DoorSound;
            if (obj is SideDoor side && !(side.OpenableFromLeft && side.OpenableFromRight)) yield return side.LockedSound;
            if (obj is OpenableContainer container) yield return container.OpenCloseSound;
        }

        [Fact]
        public void TheWholeWorldInGameBuildsHasEveryImageFrameSequenceAndSoundItUses()
        {
            new Player(host).NewGame();
            List<string> missing = host.OnGameThread(() =>
            {
                var problems = new List<string>();
                IEnumerable<Room> rooms = Player.Game.AllRooms.ToList();
                var objects = rooms.SelectMany(room => room.GetRoomObjects())
                    .Concat(Player.Game.Scene.Objects.OfType<RoomObject>()).Distinct().ToList();
                // ToList runs first because objects can't change while it is being enumerated;
                // items already in the list are skipped.
                objects.AddRange(objects.OfType<ItemContainer>().Where(c => c.Item != null && !objects.Contains(c.Item)).Select(c => c.Item).ToList());

                problems.AddRange(rooms.Where(room => room.BackdropName != null && PixGame.Instance.GetImage(room.BackdropName) == null)
                    .Select(room => room.Name + ": no backdrop " + room.BackdropName));
                foreach (PixEntity entity in objects.Concat(Player.Game.Scene.Objects.OfType<PixEntity>()).Distinct())
                {
                    // For example, "Steak in Kitchen"; an entity with no room gives a name ending
                    // in "in ".
                    string name = entity.GetType().Name + " in " + (entity as RoomObject)?.Room?.Name;
                    // A tiled object draws its start, segment and end pieces, which its constructor already measured.
                    if (entity.Image == null && !(entity is TiledObject))
                    {
                        problems.Add(name + ": no image");
                    }

                    if (entity.Animation == null)
                    {
                        continue;
                    }

                    PixAnimation animation = entity.Animation;
                    foreach (PixAnimationSequence sequence in Sequences(animation))
                    {
                        foreach (int frame in sequence.Frames)
                        {
                            // A frame is looked up by its absolute value.
                            var rectangle = PixAnimation.GetFrameRectangle(animation.SpriteSheetImage, animation.FrameWidth, animation.FrameHeight, Math.Abs(frame));
                            if (rectangle.Right > animation.SpriteSheetImage.Width || rectangle.Bottom > animation.SpriteSheetImage.Height)
                            {
                                problems.Add(name + ": " + sequence.Name + " frame " + frame + " outside its sheet");
                            }
                        }
                    }

                    // && binds before ||, so either Stand alone or both StandLeft and StandRight
                    // will do. AdventurePlayer types are exempt.
                    if (entity is MovingActor && !(entity is AdventurePlayer) &&
                        !(animation.HasSequence("Stand") || animation.HasSequence("StandLeft") && animation.HasSequence("StandRight")))
                    {
                        problems.Add(name + ": nothing to stand in when stopped");
                    }
                }

                problems.AddRange(objects.SelectMany(obj => SoundsOf(obj).Select(sound => (obj, sound)))
                    .Where(pair => !SoundLoaded(pair.sound))
                    .Select(pair => pair.obj.GetType().Name + " in " + pair.obj.Room?.Name + ": sound " + pair.sound + " not loaded"));
                problems.AddRange(SoundsInGameCode().Where(sound => !SoundLoaded(sound))
                    .Select(sound => "the game plays " + sound + ", which is not loaded"));
                // Distinct folds a problem that was reported twice into one line.
                return problems.Distinct().ToList();
            });

            Assert.True(missing.Count == 0, string.Join("\n", missing));
        }
    }
}
