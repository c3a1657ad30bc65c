using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using PixelEngine;
using Xunit;

namespace Alone.Tests
{
    [Collection("Game")]
    public class TileEditorTests
    {
        /// <summary>
        /// A manifest sprite of 2 by 2 cells of 120 pixels: tile values 1 to 4.
        /// </summary>
        private const string Sheet = "WashingMachine";

        private readonly GameHost host;

        public TileEditorTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void PaintedStrokesUndoAndRedoAsWholesAndTheLevelIsCleanWhenBackWhereItStarted()
        {
            host.OnGameThread(() =>
            {
                TileLevelEditor editor = NewEditor(1);
                byte[,] tiles = editor.EditLayer.Tiles;
                editor.DrawTile = 4;
                Assert.Equal((1, 1), (editor.TileSelector.TileX, editor.TileSelector.TileY));

                Paint(editor, (1, 1), (2, 1), (3, 1));
                Assert.True(editor.IsDirty);
                editor.DrawTile = 2;
                Paint(editor, (2, 1));
                Assert.Equal(new byte[] { 4, 2, 4 }, Row(tiles, 1));

                editor.UndoHistory.Undo();
                Assert.Equal(new byte[] { 4, 4, 4 }, Row(tiles, 1));
                editor.UndoHistory.Undo();
                Assert.Equal(new byte[] { 0, 0, 0 }, Row(tiles, 1));
                Assert.False(editor.IsDirty);

                editor.UndoHistory.Redo();
                editor.UndoHistory.Redo();
                Assert.Equal(new byte[] { 4, 2, 4 }, Row(tiles, 1));

                // A new stroke after an undo drops what could have been redone.
                editor.UndoHistory.Undo();
                Paint(editor, (0, 0));
                editor.UndoHistory.Redo();
                Assert.Equal(new byte[] { 4, 4, 4 }, Row(tiles, 1));
            });
        }

        [Fact]
        public void CutCopyAndAnchoredPasteMoveTheSelectedTilesOfEveryLayer()
        {
            host.OnGameThread(() =>
            {
                TileLevelEditor editor = NewEditor(2);
                byte[,] ground = editor.EditLayers[0].Tiles, top = editor.EditLayers[1].Tiles;
                ground[1, 1] = 1; ground[2, 1] = 2; ground[1, 2] = 3; ground[2, 2] = 4;
                top[1, 1] = 3;
                top[5, 3] = 2;

                // A drag from one tile to another, here down and to the left, selects both and
                // the tiles between.
                editor.SetSelectionStart(2, 1);
                editor.SetSelectionEnd(1, 2);
                Assert.Equal(new Rectangle(1, 1, 2, 2), editor.SelectionRectangle);
                editor.CopySelection();
                Assert.Equal(2, ground[2, 1]);

                // Pasted at the corner: what falls off the level is dropped, and an empty copied
                // tile leaves the tile under it.
                editor.AnchorPaste(5, 2, false);
                Assert.Equal(new byte[] { 1, 3, 3, 2 }, new[] { ground[5, 2], ground[5, 3], top[5, 2], top[5, 3] });
                editor.UndoHistory.Undo();
                Assert.Equal(new byte[] { 0, 0, 0, 2 }, new[] { ground[5, 2], ground[5, 3], top[5, 2], top[5, 3] });

                editor.CutSelection();
                Assert.Equal(new byte[] { 0, 0, 0, 0, 0 }, new[] { ground[1, 1], ground[2, 1], ground[1, 2], ground[2, 2], top[1, 1] });
                editor.AnchorPaste();
                Assert.Equal(new byte[] { 1, 2, 3, 4, 3 }, new[] { ground[1, 1], ground[2, 1], ground[1, 2], ground[2, 2], top[1, 1] });
                editor.UndoHistory.Undo();
                editor.UndoHistory.Undo();
                Assert.Equal(new byte[] { 1, 2, 3, 4, 3 }, new[] { ground[1, 1], ground[2, 1], ground[1, 2], ground[2, 2], top[1, 1] });
                Assert.False(editor.IsDirty);

                // A selection running off the level is clipped to it.
                editor.SetSelectionRectangle(new Rectangle(5, 3, 4, 4));
                editor.CopySelection();
                Assert.Equal((1, 1, (byte)2), (editor.CopyData.Width, editor.CopyData.Height, editor.CopyData.Layers[1][0, 0]));

                // One wholly off it copies nothing, and pasting that leaves the level as it is.
                editor.SetSelectionRectangle(new Rectangle(7, 0, 2, 2));
                editor.CopySelection();
                editor.AnchorPaste(0, 0, true);
                Assert.Equal(1, ground[1, 1]);
            });
        }

        [Fact]
        public void TheTileSheetIsFittedToTheScreenByItsRows()
        {
            host.OnGameThread(() =>
            {
                int screen = PixGame.Instance.ScreenHeight;
                var selector = new TileSelector { TileSize = 16 };

                // One column of four tiles, then one of twice the screen's height.
                foreach (int rows in new[] { 4, screen / 8 })
                {
                    selector.TileSet = new TileSet(new PixImage { Width = 16, Height = 16 * rows }, 16);
                    Assert.InRange(16 * rows * selector.Scale, screen / 2f, screen + 0.01f);
                }
            });
        }

        [Fact]
        public void ALayersTilesArePackedIntoItsSavedDataAndReadBack()
        {
            host.OnGameThread(() =>
            {
                var context = new TileContext { NumTilesX = 6, NumTilesY = 4, TileSize = 120 };
                var layer = new TileLayer { Name = "Walls", TileSetName = Sheet, LayerType = ETileLayerType.Collision };
                layer.Initialize(Sheet, context);
                layer.Tiles[1, 2] = 3;
                layer.Tiles[5, 3] = 4;
                layer.PreSave();

                // Row by row: tile (1, 2) of a level 6 wide is byte 13.
                byte[] packed = System.Convert.FromBase64String(layer.TileData);
                Assert.Equal(24, packed.Length);
                Assert.Equal((3, 4), (packed[13], packed[23]));

                var serializer = new XmlSerializer(typeof(TileLevel));
                var saved = new StringWriter();
                serializer.Serialize(saved, new TileLevel { Name = "Test", TileContext = context, TileLayers = new List<TileLayer> { layer } });
                var level = (TileLevel)serializer.Deserialize(new StringReader(saved.ToString()));

                TileLayer loaded = level.TileLayers[0];
                loaded.Initialize("Kitten", level.TileContext);
                Assert.Equal(layer.Tiles, loaded.Tiles);
                Assert.Equal(ETileLayerType.Collision, loaded.LayerType);
                Assert.Same(PixGame.Instance.GetImage(Sheet), loaded.TileSet.TileImage);
            });
        }

        /// <summary>
        /// An editor on a level 6 by 4 tiles with the given number of empty layers, set up as an
        /// editor subclass would: a tile selector, then the layers.
        /// </summary>
        private static TileLevelEditor NewEditor(int layerCount)
        {
            var context = new TileContext { NumTilesX = 6, NumTilesY = 4, TileSize = 120 };
            var editor = new TileLevelEditor { TileSelector = new TileSelector() };
            editor.SetTileContext(context);
            var layers = new List<TileLayer>();
            for (int i = 0; i < layerCount; i++)
            {
                var layer = new TileLayer { Name = "Layer" + i };
                layer.Initialize(Sheet, context);
                layers.Add(layer);
            }
            editor.EditLayers = layers;
            return editor;
        }

        /// <summary>
        /// One stroke of the brush on the edit layer, recorded as the editor records its own
        /// edits: a new undo group, and each tile's value from before the change.
        /// </summary>
        private static void Paint(TileLevelEditor editor, params (int X, int Y)[] cells)
        {
            editor.UndoHistory.BeginUndo();
            foreach (var (x, y) in cells)
            {
                editor.UndoHistory.AddUndo(new TileUndoEntry { Layer = (byte)editor.EditLayerPos, X1 = (ushort)x, X2 = (ushort)x, Y = (ushort)y, Tile = editor.EditLayer.Tiles[x, y] });
                editor.EditLayer.Tiles[x, y] = editor.DrawTile;
            }
        }

        private static byte[] Row(byte[,] tiles, int y)
        {
            return new[] { tiles[1, y], tiles[2, y], tiles[3, y] };
        }
    }
}
