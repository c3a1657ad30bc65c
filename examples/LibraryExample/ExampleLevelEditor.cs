/*
 * Loads one tile level, lets touches paint it with undo, and saves it back. Start reads the level
 * file from save storage, or builds a 40×24 level with a single "Ground" layer. It then
 * initialises every layer against the tile sheet and marks the level unchanged. HandleTouch writes
 * DrawTile into the edit layer and records the old tile for undo. Save prepares each layer and
 * rewrites the same file.
 */
using System.Collections.Generic;
using PixelEngine;

namespace LibraryExample
{
    /// <summary>
    /// The tile level editor on one level: a finger on the level paints the tile picked in the
    /// selector, and the buttons undo, redo and save. The level is saved to the example's storage,
    /// and read back from there each time the editor starts.
    /// </summary>
    public class ExampleLevelEditor : TileLevelEditor
    {
        public const string LevelFile = "Level.xml";
        private const string TileSheet = "ExampleTiles";

        public ExampleLevelEditor()
        {
            TileSelector = new TileSelector();
            AddUpperRightPanel(TileSelector);
            AddUpperLeftPanel(new VerticalStack()
            {
                Children = new List<UIElement>() { new TextTouchButton("Undo"), new TextTouchButton("Redo"), new TextTouchButton("Save") }
            });
        }

        public override void Start()
        {
            base.Start();

            TileLevel level;
            if (PixGame.Instance.SaveFileExists(LevelFile))
            {
                level = PixGame.Instance.ReadSaveData(LevelFile, typeof(TileLevel)) as TileLevel;
            }
            else
            {
                // The default level's Scale is half the pixel scale, so 4 when the game sets
                // PixelScale to 8.
                level = new TileLevel()
                {
                    Name = "Level",
                    TileContext = new TileContext() { NumTilesX = 40, NumTilesY = 24, TileSize = 16, Scale = PixGame.PixelScale / 2 },
                    TileLayers = new List<TileLayer>() { new TileLayer() { Name = "Ground" } }
                };
            }

            SetTileContext(level.TileContext);
            foreach (TileLayer layer in level.TileLayers)
            {
                layer.Initialize(TileSheet, level.TileContext);
            }
            EditLayers = level.TileLayers;
            // A level that has just been loaded or built counts as unsaved-free.
            ClearDirty();
        }

        public override void HandleInput()
        {
            // Only one button acts per frame, in the order Undo, Redo, Save.
            if (PixGame.InputManager.WasClicked("Undo"))
            {
                UndoHistory.Undo();
            }
            else if (PixGame.InputManager.WasClicked("Redo"))
            {
                UndoHistory.Redo();
            }
            else if (PixGame.InputManager.WasClicked("Save"))
            {
                Save();
            }
        }

        /// <summary>
        /// One stroke, from the finger's press to its release, undoes as one.
        /// </summary>
        public override bool HandleTouch(PixTouch scaledTouch, PixTouch originalTouch)
        {
            if (scaledTouch.TouchState == EPixTouchState.Pressed)
            {
                // Opening a group on the press lets every later AddUndo in the stroke join it.
                UndoHistory.BeginUndo();
            }

            // Truncation sends a position such as -0.5 to 0, so it paints column 0.
            int x = (int)scaledTouch.Position.X;
            int y = (int)scaledTouch.Position.Y;
            // The bounds test guards the array index. Skipping a cell that already holds DrawTile
            // keeps no-op entries out of the history.
            if ((scaledTouch.TouchState == EPixTouchState.Pressed || scaledTouch.TouchState == EPixTouchState.Moved) &&
                x >= 0 && y >= 0 && x < TileContext.NumTilesX && y < TileContext.NumTilesY && EditLayer.Tiles[x, y] != DrawTile)
            {
                // The entry keeps the tile being replaced as a one-cell span (X1 equals X2), which
                // is what Undo puts back.
                UndoHistory.AddUndo(new TileUndoEntry { Layer = (byte)EditLayerPos, X1 = (ushort)x, X2 = (ushort)x, Y = (ushort)y, Tile = EditLayer.Tiles[x, y] });
                EditLayer.Tiles[x, y] = DrawTile;
            }
            return true;
        }

        public override void Save()
        {
            foreach (TileLayer layer in EditLayers)
            {
                // Every layer is prepared before the level is serialised.
                layer.PreSave();
            }
            PixGame.Instance.WriteSaveData(LevelFile, new TileLevel() { Name = "Level", TileContext = TileContext, TileLayers = EditLayers });
            ClearDirty();
            SetInfoText("Saved");
        }
    }
}
