/*
 * Checks four things the game relies on. Save-state values are written through the game's storage
 * and read back. A directory rename works in a storage manager of its own. The image manifest
 * agrees with the images, sprites, animations and fonts the game loaded. A sound plays no more
 * copies at once than its limit. The save test snapshots the real PlayerPrefs file first and puts
 * it back, or deletes it, in its finally block, so existing saves survive the run. Most work runs
 * inside host.OnGameThread, because the game's objects belong to that thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class SaveAndContentTests
    {
        private readonly GameHost host;

        public SaveAndContentTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void ASaveStateIsWrittenToTheGamesStorageAndReadBack()
        {
            host.OnGameThread(() =>
            {
                var storage = (SimpleStorageManager)PixGame.Instance.StorageManager;
                const string file = "PlayerPrefs";
                // The old bytes are kept so the finally block can write them back; null means
                // there was no file, and it is deleted afterwards instead.
                byte[] before = storage.FileExists(file) ? File.ReadAllBytes(Path.Combine(storage.BaseDataPath, file)) : null;
                var culture = CultureInfo.CurrentCulture;
                try
                {
                    // A comma for the decimal point must not change what is written.
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    PixSaveState.SetInt("TestInt", 42);
                    PixSaveState.SetFloat("TestFloat", 1.5f);
                    PixSaveState.SetString("TestString", "Quiet");
                    PixSaveState.SetBool("TestBool", true);
                    PixSaveState.Save();

                    // The storage root is the local application data folder joined with the app
                    // ID.
                    Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppStore.AppID), storage.BaseDataPath);
                    // A separate instance that calls Load checks the values, so they must have
                    // gone through Save and the file, not just the setters.
                    var readBack = new StoragePixSaveState();
                    readBack.Load();
                    Assert.Equal(42, readBack.GetInt("TestInt"));
                    Assert.Equal(1.5f, readBack.GetFloat("TestFloat"));
                    Assert.Equal("Quiet", readBack.GetString("TestString"));
                    Assert.True(readBack.GetBool("TestBool", false));

                    // A prefix with no save behind it loads without throwing and has none of the
                    // keys.
                    var missing = new StoragePixSaveState { SavePrefix = "NoSuchSave" };
                    missing.Load();
                    Assert.False(missing.HasKey("TestInt"));
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                    // The test keys are removed first, then the file is put back as it was found.
                    foreach (var key in new[] { "TestInt", "TestFloat", "TestString", "TestBool" })
                    {
                        PixSaveState.DeleteKey(key);
                    }
                    if (before != null)
                    {
                        using (var stream = storage.OpenSaveFile(file, false, true))
                        {
                            stream.Write(before, 0, before.Length);
                        }
                    }
                    else
                    {
                        storage.DeleteFile(file);
                    }
                }
            });
        }

        [Fact]
        public void AFolderRenamedAfterTheFileMapIsLoadedIsFoundByItsNewName()
        {
            // A new GUID-named temp folder keeps this manager apart from the game's data and from
            // other runs; it is deleted recursively at the end.
            string folder = Path.Combine(Path.GetTempPath(), "AloneStorage" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var storage = new SimpleStorageManager(folder);
                // The numeric file map is loaded before "Old" exists, so both the creation and the
                // rename come after it, and the new name must still be found.
                storage.LoadNumericFileMap();
                storage.CreateDirectory("Old");

                storage.RenameDirectory("Old", "New");
                Assert.True(storage.DirectoryExists("New"));
                Assert.False(storage.DirectoryExists("Old"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheManifestLoadsIntoSpritesOfItsSheetsAnimationsAndFonts()
        {
            host.OnGameThread(() =>
            {
                var game = PixGame.Instance;
                // The manifest is read straight from its XML, so each value can be compared with
                // what the game built from it.
                var manifest = (ImageManifest)game.DeserializeXml("Textures/ImageManifest.xml", typeof(ImageManifest));

                foreach (var entry in manifest.Entries)
                {
                    PixImage image = game.GetImage(entry.ImageName);
                    // For plain entries, only the used width and height are compared with the
                    // loaded image.
                    Assert.Equal(new Point(entry.UsedWidth, entry.UsedHeight), new Point(image.Width, image.Height));
                }

                foreach (var sheet in manifest.SpriteSheets)
                {
                    var texture = game.GetImage(sheet.SpriteSheetName).Texture;
                    foreach (var sprite in sheet.Sprites)
                    {
                        PixImage image = game.GetImage(sprite.ImageName);
                        // Every sprite on a sheet must share the sheet's texture, and its
                        // rectangle in that texture, frame size and animations must match the
                        // manifest.
                        Assert.Same(texture, image.Texture);
                        Assert.Equal(new Rectangle(sprite.XOffset, sprite.YOffset, sprite.Width, sprite.Height), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height));
                        Assert.Equal(new Point(sprite.SpriteWidth, sprite.SpriteHeight), new Point(image.SpriteWidth, image.SpriteHeight));
                        Assert.Equal(Describe(sprite.Animations), Describe(game.GetAnimations(sprite.ImageName)));
                    }

                    // A sheet's font list may be null, which counts as empty.
                    foreach (var font in sheet.Fonts ?? new List<ImageManifestFont>())
                    {
                        // A font is fetched as its name, a dash and its scale, and its spacing
                        // must be the negated scale: scale 2 gives spacing -2.
                        Assert.Equal(-font.Scale, game.GetFont(font.Name + "-" + font.Scale).Spacing);
                    }
                }
            });
        }

        [Fact]
        public void ASoundPlaysNoMoreCopiesAtOnceThanItsMaxInstances()
        {
            // playingInstances is private, so it is read by reflection to count the live copies.
            var playing = typeof(PixSound).GetField("playingInstances", BindingFlags.NonPublic | BindingFlags.Instance);
            // A fifth of a second of silence.
            var sound = host.OnGameThread(() => new PixSound("Test", new SoundEffect(new byte[8820], 22050, AudioChannels.Mono)) { MaxInstances = 2 });

            host.OnGameThread(() =>
            {
                sound.Play();
                sound.Play();
                sound.Play();
            });
            // Three plays with MaxInstances 2 leave exactly two copies playing.
            Assert.Equal(2, host.OnGameThread(() => ((List<SoundEffectInstance>)playing.GetValue(sound)).Count(i => i.State == SoundState.Playing)));

            // The clip is short, so the test waits until every copy has stopped.
            host.WaitUntil(() => ((List<SoundEffectInstance>)playing.GetValue(sound)).All(i => i.State == SoundState.Stopped), 5);
            host.OnGameThread(() => sound.Play());
            // One more play after all have stopped leaves a single instance in the list, so
            // finished copies don't pile up.
            Assert.Single(host.OnGameThread(() => (List<SoundEffectInstance>)playing.GetValue(sound)));
        }

        private static string Describe(List<PixAnimationSequence> sequences)
        {
            return string.Join(";", (sequences ?? new List<PixAnimationSequence>()).Select(a => a.Name + ":" + string.Join(",", a.Frames) + "@" + a.AnimationSpeed + a.Loop));
        }
    }
}
