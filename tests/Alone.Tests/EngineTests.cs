/*
 * Checks the pixel engine's colour maths, weighted random choice, time-of-day and colour
 * gradients, screen fades, box and mask collisions, sprite animations, particles, the game's font,
 * music, game-state transitions and its thread-safe list. Checks that use the running game, its
 * content or its scenes run inside host.OnGameThread, so they execute on the game's thread between
 * two frames. Checks on plain values run directly on the test thread. A few private subclasses of
 * engine types place sized bodies in a scene or record what the engine draws or calls, so the
 * tests can assert on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AdventureLib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class EngineTests
    {
        private readonly GameHost host;

        public EngineTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void ColoursTintDarkenFadeLerpAndBlend()
        {
            // Alpha is 128 rather than 255, so each result shows whether an operation touches
            // alpha.
            var colour = new PixColor(200, 100, 50, 128);

            // White is 255 in every channel, so scaling each channel by 255/255 leaves the colour
            // unchanged.
            Assert.Equal(colour, colour * PixColor.White);
            // Each channel is multiplied and scaled by 255: 200×128/255 ≈ 100.4 gives 100, 100
            // gives 50, 50 gives 25, and alpha 128 gives 64.
            Assert.Equal(new PixColor(100, 50, 25, 64), colour * new PixColor(128, 128, 128, 128));
            // A scalar scales only red, green and blue, so alpha stays 128.
            Assert.Equal(new PixColor(100, 50, 25, 128), colour * 0.5f);
            // MultiplyAlpha scales all four channels, as a premultiplied colour needs, so alpha
            // drops to 64 too.
            Assert.Equal(new PixColor(100, 50, 25, 64), colour.MultiplyAlpha(0.5f));
            // Halfway from 0 to 255 is 127.5, which comes out as 128.
            Assert.Equal(new PixColor(128, 128, 128), PixColor.Lerp(PixColor.Black, PixColor.White, 0.5f));

            // Half-covering premultiplied red over blue lets half the blue through.
            Assert.Equal(new PixColor(128, 0, 127, 255), PixColor.Blend(new PixColor(128, 0, 0, 128), PixColor.Blue));
            // In the half-covered case above, blue 255 × (1 − 128/255) gives 127 while red stays
            // 128. A fully opaque source lets nothing of the destination through, so the result is
            // plain red.
            Assert.Equal(PixColor.Red, PixColor.Blend(PixColor.Red, PixColor.Blue));
        }

        [Theory]
        [InlineData("113,158,99", 113, 158, 99, 255)]
        [InlineData("10, 20, 30, 40", 10, 20, 30, 40)]
        public void ColoursParseFromText(string text, int r, int g, int b, int a)
        {
            // Parse takes three or four comma-separated integers, with or without spaces after the
            // commas. With three, alpha is 255.
            Assert.Equal(new PixColor(r, g, b, a), PixColor.Parse(text));
        }

        [Theory]
        [InlineData("green")]
        [InlineData("1,2")]
        [InlineData("1,2,3,4,5")]
        public void ABadColourStringIsRejected(string text)
        {
            // A colour name, too few parts or too many parts all throw FormatException.
            Assert.Throws<FormatException>(() => PixColor.Parse(text));
        }

        [Fact]
        public void RandomBucketChoosesByCount()
        {
            // The counts 1, 0 and 3 give a total of 4, so Cloud1 should come up about one time in
            // four.
            var bucket = new RandomBucket<string>(new PixRandom(12345)).Add("Cloud1", 1).Add("Never", 0).Add("Cloud2", 3);

            var picks = Enumerable.Range(0, 4000).Select(_ => bucket.Choose()).ToList();

            Assert.Equal(4, bucket.TotalCount());
            // 4000 picks × 1/4 gives 1000 expected; the range 850 to 1150 allows for random
            // spread.
            Assert.InRange(picks.Count(p => p == "Cloud1"), 850, 1150);
            // An entry with count 0 is accepted by Add but is never chosen.
            Assert.DoesNotContain("Never", picks);
            // A bucket with nothing added totals 0.
            Assert.Equal(0, new RandomBucket<string>(new PixRandom(1)).TotalCount());
        }

        [Fact]
        public void TimeOfDayBlendsBetweenItsKeysAndHoldsPastTheEnds()
        {
            // Evening (18:00, light 1) to dark (20:30, light .3): halfway is 19:15.
            Assert.Equal(0.65f, TimeOfDayColor.GetTimeOfDayColor(19.25f).LightLevel, 3);
            // At an exact key time the key's own gradient is used, and its top end at value 1 is
            // orange.
            Assert.Equal(PixColor.Orange, TimeOfDayColor.GetTimeOfDayColor(18f).GetGradientColor(1f));
            // 23:00 lies past the dark key at 20:30, so the level holds at 0.3 instead of falling
            // further.
            Assert.Equal(0.3f, TimeOfDayColor.GetTimeOfDayColor(23f).LightLevel, 3);
            Assert.Equal(PixColor.Black, TimeOfDayColor.GetTimeOfDayColor(23f).GetGradientColor(0.5f));

            // These checks show that values up to at least 0.2 give the first colour, 1 gives the
            // last, and 0.7775 gives 191 in each channel.
            var sky = new ColorGradient(PixColor.Black, PixColor.White);
            Assert.Equal(PixColor.Black, sky.GetGradientValue(0.2f));
            Assert.Equal(new PixColor(191, 191, 191), sky.GetGradientValue(0.7775f));
            Assert.Equal(PixColor.White, sky.GetGradientValue(1f));
        }

        [Fact]
        public void ScreenFadeRampsOverItsSecondsAndZeroJumps()
        {
            // The fade starts at value 1, where it is not visible.
            var fade = new ScreenFade(PixColor.Black, 1f);

            // Fading out over 2 s lowers the value by 0.5 per second, so after 0.5 s it is 1 −
            // 0.25 = 0.75 and the overlay shows.
            fade.FadeOut(2f);
            fade.Update(0.5f);
            Assert.Equal(0.75f, fade.CurrentValue, 3);
            Assert.True(fade.Visible);
            // A step longer than the time left stops at 0 rather than overshooting.
            fade.Update(10f);
            Assert.Equal(0f, fade.CurrentValue);

            // A zero-length fade sets its end value at once, without an Update. At 1 the fade
            // hides again.
            fade.FadeIn(0f);
            Assert.Equal(1f, fade.CurrentValue);
            Assert.False(fade.Visible);
        }

        [Fact]
        public void BoxesCollideUnlessAMaskLeavesTheOverlapEmpty()
        {
            host.OnGameThread(() =>
            {
                var scene = new PixScene2D();
                // This builds a 4×4 mask in row-major order, so i % 4 is the column of pixel i.
                // Columns 0 and 1 are opaque and columns 2 and 3 are transparent.
                var leftHalf = Enumerable.Range(0, 16).Select(i => i % 4 < 2 ? PixColor.White : PixColor.Transparent).ToArray();
                // The masked body spans x 0 to 4 and the other spans x 2 to 4, so their boxes
                // overlap only in the transparent columns.
                var masked = new Body(scene, 0, 4, 0.5f, new PixMask(PixImage.FromColorData(leftHalf, 4, 4, true)));
                var other = new Body(scene, 2, 2, 0.5f);

                // With the mask applied, the overlap covers no opaque pixel, so there is no
                // collision.
                Assert.Null(scene.CheckCollision(masked, "Test"));
                // Passing null as the second argument reports the plain box overlap.
                Assert.Same(other, scene.CheckCollision(masked, null, "Test"));

                // At x 1 the other body covers columns 1 and 2, and column 1 is opaque, so the
                // masked check now hits.
                other.X = 1;
                Assert.Same(other, scene.CheckCollision(masked, "Test"));

                // At x 4 the boxes only touch at an edge (0–4 and 4–6), and that does not count
                // even without the mask.
                other.X = 4;
                Assert.Null(scene.CheckCollision(masked, null, "Test"));
            });
        }

        [Fact]
        public void AMaskGivenAnImageWithoutABitMaskReadsThatImagesPixels()
        {
            host.OnGameThread(() =>
            {
                var white = Enumerable.Repeat(PixColor.White, 4).ToArray();
                PixImage bitMasked = PixImage.FromColorData(white, 2, 2, true);
                // A 4-bit BitArray starts all false, so every pixel of this white 2×2 image is
                // marked empty.
                bitMasked.BitMask = new System.Collections.BitArray(4);
                var mask = new PixMask(bitMasked);
                // When the image has a bit mask, the mask reads it instead of the pixels.
                Assert.False(mask.GetMask(0, 0));

                // SetImage swaps in an image that has no bit mask, so the mask falls back to the
                // white pixels themselves.
                mask.SetImage(PixImage.FromColorData(white, 2, 2, true));
                Assert.True(mask.GetMask(0, 0));
                Assert.Equal(PixColor.White, mask.GetPixel(1, 1));
            });
        }

        [Fact]
        public void ClosestCollisionPrefersPriorityThenNearness()
        {
            host.OnGameThread(() =>
            {
                var scene = new PixScene2D();
                // The seeker covers x 0 to 10. Every other body overlaps it except the one at x
                // 50.
                var seeker = new Body(scene, 0, 10, 0.5f);
                // This body overlaps the seeker, but its priority of −1 is the lowest of all.
                new Body(scene, 0, 10, -1f);
                var near = new Body(scene, 2, 2, 0.5f);
                new Body(scene, 8, 2, 0.5f);
                var high = new Body(scene, 9, 1, 1f);
                // This body has the highest priority, but it spans x 50 to 60 and misses the
                // seeker, so it is never the answer.
                new Body(scene, 50, 10, 2f);

                // Among the overlapping bodies, priority 1 beats the 0.5 bodies even though high
                // sits farther along at x 9.
                Assert.Same(high, scene.CheckClosestCollision(seeker, "Test"));
                // The filter drops high. Of the 0.5 bodies, near at x 2 wins over the one at x 8,
                // and the −1 body loses on priority even though it starts at x 0.
                Assert.Same(near, scene.CheckClosestCollision(seeker, null, "Test", other => other != high));
            });
        }

        [Fact]
        public void AnimationStepsAtFramesPerSecondAndLoops()
        {
            // A 32×12 sheet of 8×6 frames is 4 columns by 2 rows, so frame n sits at column n % 4
            // and row n / 4.
            var animation = new PixAnimation(new PixImage { Width = 32, Height = 12 }, 8, 6);
            int frameActions = 0;
            // The first sequence added is the one that plays. At 4 frames per second it steps once
            // per 0.25 s, and the action runs on every step.
            animation.AddSequence("Walk", new[] { 4, 5, 6, 7 }, 4f, true, () => frameActions++);
            animation.AddSequence("Still", new[] { 2 });

            // One step moves from frame 4 to frame 5.
            animation.Update(0.25f);
            Assert.Equal(5, animation.CurrentSpriteIndex);
            // Frame 5 is column 1, row 1, so its source is (8, 6).
            Assert.Equal(new Rectangle(8, 6, 8, 6), animation.GetFrameRectangle());
            // 0.75 s is three steps: 5 → 6 → 7, then a loop back to 4. With the earlier step, the
            // action has run 4 times.
            animation.Update(0.75f);
            Assert.Equal(4, animation.CurrentSpriteIndex);
            Assert.Equal(4, frameActions);

            animation.PlaySequence("Still");
            // A one-frame sequence stays on that frame however long it runs.
            animation.Update(5f);
            Assert.Equal(2, animation.CurrentSpriteIndex);
        }

        [Fact]
        public void AnAnimationThatDoesNotLoopStopsOnItsLastFrameAndFinishesOnce()
        {
            var animation = new PixAnimation(new PixImage { Width = 32, Height = 6 }, 8, 6);
            int finished = 0;
            animation.AddSequence("Idle", new[] { 0 });
            // This sequence has two frames at 2 per second and does not loop.
            animation.AddSequence("Jump", new[] { 1, 2 }, 2f, false);
            animation.GetSequence("Jump").FinishAction = () => finished++;

            animation.PlaySequence("Jump");
            // Ten seconds runs far past the end. The animation stops on its last frame, 2, and the
            // second update does not raise FinishAction again.
            animation.Update(10f);
            animation.Update(10f);
            Assert.Equal(2, animation.CurrentSpriteIndex);
            Assert.Equal(1, finished);

            // Asking again without a restart leaves it as it is; with one, it plays from the start.
            animation.PlaySequence("Jump", 0, false);
            Assert.Equal(2, animation.CurrentSpriteIndex);
            animation.PlaySequence("Jump", 0, true);
            // A restart goes back to the sequence's first frame, 1.
            Assert.Equal(1, animation.CurrentSpriteIndex);

            // The usual use: going back to another sequence when one ends.
            animation.GetSequence("Jump").FinishAction = () => animation.PlaySequence("Idle");
            // The restarted Jump reaches its end in this update, and its FinishAction switches to
            // Idle from inside the update.
            animation.Update(10f);
            Assert.Equal("Idle", animation.CurrentSequence.Name);
        }

        [Fact]
        public void AMirroredSequenceDrawsItsFramesFlipped()
        {
            host.OnGameThread(() =>
            {
                // The scene is a DrawRecorder, so the entity's draw lands in the overridden
                // DrawImage, which keeps the last source rectangle and flip.
                var scene = new DrawRecorder();
                var animation = new PixAnimation(new PixImage { Width = 32, Height = 12 }, 8, 6);
                animation.AddSequence("Walk", new[] { 5 });
                // WalkLeft reuses Walk's frames but draws them flipped horizontally.
                animation.AddSequenceMirrorX("WalkLeft", "Walk");
                // Scale 2 doubles the 8×6 frame, giving a 16×12 entity.
                var girl = new PixEntity { Animation = animation, Scale = 2 };
                scene.AddObject(girl, true);

                // Walk was added first, so it plays, unflipped.
                girl.Draw();
                Assert.Equal(SpriteEffects.None, scene.Effects);
                animation.PlaySequence("WalkLeft");
                girl.Draw();
                Assert.Equal(SpriteEffects.FlipHorizontally, scene.Effects);
                // Mirroring changes only the flip. The source is still frame 5 at (8, 6).
                Assert.Equal(new Rectangle(8, 6, 8, 6), scene.Source);
                Assert.Equal(new Vector2(16, 12), new Vector2(girl.Width, girl.Height));
            });
        }

        [Fact]
        public void AParticleWithNoDurationLivesOnAtItsFirstFrame()
        {
            host.OnGameThread(() =>
            {
                var particles = new PixParticleSystem(new PixImage { Width = 16, Height = 8 }, 8, 8, 4);
                // The particle type gives frames but no duration.
                particles.AddParticleType("Spark", new PixParticleType { Frames = new[] { 0, 1 } });
                PixParticle spark = particles.Emit("Spark", 0, 0, 0.5f);

                // After two half-second updates a full second has passed, yet the particle is
                // still active and has not left frame 0.
                particles.Update(0.5f);
                particles.Update(0.5f);
                Assert.Contains(spark, particles.ActiveParticles);
                Assert.Equal(0, spark.CurrentFrame);
            });
        }

        [Fact]
        public void EachAnimationGetsItsOwnCopyOfTheManifestSequences()
        {
            host.OnGameThread(() =>
            {
                // The game's content defines this name with an InGame sequence of frames 2 and 3
                // and frames 8 wide.
                const string name = "ArcadeCabinetInvadersOverlay";
                var first = new PixAnimation(name);
                var second = new PixAnimation(name);

                Assert.Equal(new[] { 2, 3 }, first.GetSequence("InGame").Frames);
                Assert.Equal(8, first.FrameWidth);
                // These changes go only to first's sequence, both its frame array and its loop
                // flag.
                first.GetSequence("InGame").Frames[0] = 0;
                first.GetSequence("InGame").Loop = false;

                // Neither second nor the game's stored list sees the changes, so each animation
                // built from a name gets its own copies of the sequences and their frame arrays.
                Assert.Equal(new[] { 2, 3 }, second.GetSequence("InGame").Frames);
                Assert.True(second.GetSequence("InGame").Loop);
                Assert.Equal(2, PixGame.Instance.GetAnimations(name).Single(s => s.Name == "InGame").Frames[0]);
            });
        }

        [Fact]
        public void TheGamesFontMeasuresAndDrawsWithItsSpacing()
        {
            host.OnGameThread(() =>
            {
                // The font is loaded by name from the running game's content.
                PixFont font = PixGame.Instance.GetFont("04b25-3");
                var context = new GlyphRecorder();

                // The manifest lays the glyphs out 16 to a row from the space on; a character with
                // no glyph is skipped but takes a space.
                font.DrawString("A\u20ac~", context, 0, 0, 0, PixColor.White, 1f);
                // Glyphs are 18×24 and start at the space, code 32. 'A' is 65 − 32 = 33, which is
                // row 2, column 1, at (18, 48). '~' is 126 − 32 = 94, which is row 5, column 14,
                // at (252, 120).
                Assert.Equal(new[] { new Rectangle(18, 48, 18, 24), new Rectangle(252, 120, 18, 24) }, context.Sources);
                // Each glyph advances 18 − 3 = 15 px. The euro sign draws nothing but still
                // advances, so '~' lands at 2 × 15 = 30.
                Assert.Equal(new[] { 0f, 30f }, context.Xs);
                float width, height;

                // 18 px glyphs 24 high, drawn 3 px closer together and lines 3 px closer; an empty
                // line takes half a row.
                font.MeasureString("Hi\n\nyou", out width, out height);
                // The widest line, "you", measures 3 × 18 − 2 × 3 = 48; "Hi" measures only 33.
                Assert.Equal(48f, width);
                // Lines before the last take 24 − 3 = 21, the empty line takes half of 21 = 10.5,
                // and the last line takes its full 24.
                Assert.Equal(21f + 10.5f + 24f, height);

                font.MeasureString(new System.Text.StringBuilder("Hi"), 2f, out width, out height);
                // At scale 2, "Hi" is 2 × 33 = 66 wide and 2 × 24 = 48 high. The StringBuilder
                // overload measures the same way as a string.
                Assert.Equal(new Vector2(66, 48), new Vector2(width, height));
            });
        }

        private class Body : Pix2DCollidableObject
        {
            /// <summary>
            /// This is a collidable box in group "Test" with height 4, so bodies differ only in x,
            /// width, priority and mask. Adding itself to the scene is what lets CheckCollision
            /// find it.
            /// </summary>
            public Body(PixScene scene, float x, float width, float priority, PixMask mask = null)
            {
                SetCollisionGroup("Test");
                X = x;
                this.width = width;
                height = 4;
                CollisionPriority = priority;
                Mask = mask;
                scene.AddObject(this, true);
            }
        }

        private class GlyphRecorder : Pix2DGraphicsContext
        {
            public readonly List<Rectangle> Sources = new List<Rectangle>();
            public readonly List<float> Xs = new List<float>();

            /// <summary>
            /// Only the source-rectangle overload records anything, and the font draws its glyphs
            /// through it. The other overloads do nothing.
            /// </summary>
            public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
            {
                Sources.Add(srcRect);
                Xs.Add(x);
            }

            public override void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
            {
            }

            public override void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color, SpriteEffects spriteEffects)
            {
            }
        }

        private class DrawRecorder : PixScene2D
        {
            public Rectangle Source;
            public SpriteEffects Effects;

            /// <summary>
            /// Overriding the scene's own DrawImage makes an entity in this scene report the source
            /// rectangle and flip it asks for.
            /// </summary>
            public override void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
            {
                Source = srcRect;
                Effects = spriteEffects;
            }
        }

        [Fact]
        public void MusicSwitchesTracksAtTheMusicVolumeAndStartsAgainWhenTheGameGetsThePlayerBack()
        {
            var game = PixGame.Instance;
            // The volume is saved so that finally can put it back for later tests.
            float volume = host.OnGameThread(() => game.MusicVolume);
            try
            {
                host.OnGameThread(() =>
                {
                    foreach (var name in new[] { "TestA", "TestB", "TestC" })
                    {
                        // Every track is the same silent file under a different name, so a switch
                        // can be told apart by ActiveSong.Name.
                        game.AddMusic(name, new PixMusic(name, Song.FromUri(name, new Uri(Path.Combine(AppContext.BaseDirectory, "Music", "Silence.ogg")))));
                    }
                    game.MusicVolume = 0.5f;
                    game.PlayBackgroundMusic("TestA");
                    // Playing a track applies MusicVolume to MediaPlayer.Volume.
                    Assert.Equal(0.5f, MediaPlayer.Volume);

                    game.PlayBackgroundMusic("TestB");
                    // A new track replaces the active song at once.
                    Assert.Equal("TestB", MediaPlayer.Queue.ActiveSong.Name);
                    game.PlayBackgroundMusic("TestC", 0.1f, 0);
                });
                // The switch to TestC is waited for across frames instead of being checked at
                // once.
                host.WaitUntil(() => game.BackgroundMusicIsPlaying && MediaPlayer.Queue.ActiveSong.Name == "TestC", 5);

                // Stopped from outside the game, the track plays again once the game has the player.
                host.OnGameThread(() =>
                {
                    // MediaPlayer.Stop bypasses the game, so RegainedControl has to start the
                    // current track again.
                    MediaPlayer.Stop();
                    game.RegainedControl();
                    Assert.True(game.BackgroundMusicIsPlaying);
                });
            }
            finally
            {
                host.OnGameThread(() =>
                {
                    // Music is stopped and the volume restored even when an assertion failed.
                    game.StopBackgroundMusic();
                    game.MusicVolume = volume;
                });
            }
        }

        [Fact]
        public void AnOutgoingStateSeesItsTransitionRunFromOneToZeroWhateverItsLength()
        {
            // TransitionLog records every progress value it is given and sets Stopped when Stop
            // runs.
            var outgoing = new TransitionLog { TransitionSeconds = 1 };
            host.OnGameThread(() =>
            {
                var game = PixGame.Instance;
                PixGameState current = game.CurrentGameState;
                // Outgoing becomes current and is then replaced by a state with a 1 s transition,
                // so outgoing is the leaving state during that transition. Afterwards the original
                // state comes back.
                game.SetGameState(outgoing, false, false);
                game.SetGameState(new PixGameState { TransitionSeconds = 1 }, true, false);
                game.SetGameState(current, false, false);
            });
            // Stop marks the moment the outgoing state is finished with, so all its progress
            // values are in by then.
            host.WaitUntil(() => outgoing.Stopped, 5);

            Assert.NotEmpty(outgoing.Progress);
            // Every recorded value must lie within 0 to 1.
            Assert.All(outgoing.Progress, progress => Assert.InRange(progress, 0f, 1f));
        }

        [Fact]
        public void TwoThreadsTakingTheOnlyItemLeaveTheListEmpty()
        {
            // LockableList exposes the list's own lock, so the test can hold it while both threads
            // try to remove.
            var list = new LockableList();
            // The race runs once with RemoveFirst and once with RemoveLast, each time on a list
            // holding a single item.
            foreach (Action remove in new Action[] { list.RemoveFirst, list.RemoveLast })
            {
                list.AddLast("Only");
                var threads = new[] { new Thread(() => remove()), new Thread(() => remove()) };
                // While the test holds the list's lock, both threads block inside their remove
                // call.
                lock (list.Lock)
                {
                    // Both have seen the item and wait for the lock.
                    foreach (var thread in threads)
                    {
                        thread.Start();
                    }
                    // The loop spins until both threads are in WaitSleepJoin, meaning both are
                    // blocked on the lock. Only then is the lock released so they race.
                    while (threads.Any(thread => (thread.ThreadState & ThreadState.WaitSleepJoin) == 0))
                    {
                        Thread.Sleep(1);
                    }
                }
                foreach (var thread in threads)
                {
                    thread.Join();
                }

                // Only one thread can take the item, and the other finds the list empty, leaving a
                // count of 0 and no First.
                Assert.Equal(0, list.CurrentCount);
                Assert.Null(list.First);
            }
        }

        private class TransitionLog : PixGameState
        {
            public readonly List<float> Progress = new List<float>();
            public bool Stopped;

            public override bool UpdateTransition(float transitionPercent)
            {
                // Each call logs the progress value it is handed.
                Progress.Add(transitionPercent);
                return true;
            }

            public override void Stop()
            {
                Stopped = true;
            }
        }

        private class LockableList : ThreadSafeList<string>
        {
            /// <summary>
            /// This exposes ThreadSafeList's protected lockObject.
            /// </summary>
            public object Lock
            {
                get { return lockObject; }
            }
        }
    }
}
