/*
 * Runs a tile map editor as a game state, holding a list of tile layers, one active edit layer, a
 * tile selection rectangle, a clipboard of copied tiles and an undo history. Touches and gestures
 * on the full-screen EditElement are turned from screen pixels into tile coordinates and passed to
 * the editor's virtual HandleTouch and HandleGesture, which subclasses override along with
 * HandleInput, CreateLevel and Save. Cut and paste record each old tile as a TileUndoEntry before
 * changing it, and undo and redo write those entries back and refresh the minimap. Each Update
 * clamps the camera and syncs the minimap, and DrawImages draws the layers tinted by role and
 * places the selection outline. TileSelector must be assigned before EditLayers, because
 * SetEditLayer dereferences it even when the list is null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine {
	public class TileLevelEditor : EditorGameState {

		/// <summary>
		/// Set by the parameterless constructor; EditElement sends all input through this, so the
		/// most recently constructed editor receives it.
		/// </summary>
		public static TileLevelEditor Instance { get; private set; }
		public static int MaxLevelWidth { get; set; } = 1280;
		public static int MaxLevelHeight { get; set; } = 720;

		public bool ConfineCameraToLevel { get; set; }

		/// <summary>
		/// Runs once before the class is first used; on the N3DS store type the level size limits
		/// drop to 200 by 120.
		/// </summary>
		static TileLevelEditor() {
			if (AppStore.StoreType == EAppStore.N3DS) {
				MaxLevelWidth = 200;
				MaxLevelHeight = 120;
			}
		}

		public TileMiniMap MiniMap { get; protected set; }
		public TileContext TileContext { get; private set; }

		public PixPixelScene Scene { get; private set; }

		/// <summary>
		/// Undo position captured at the last clean point; IsDirty compares it with the current
		/// position using != on object, which is reference inequality.
		/// </summary>
		private object undoPtr;

		public int EditLayerPos { get; private set; }
		public TileLayer EditLayer { get { return editLayers?[EditLayerPos]; } }
		public TileSelector TileSelector { get; set; }
		/// <summary>
		/// The getter reads the tile id at the selector's cell. The setter treats the value as a
		/// 1-based row-major index: with 8 tiles per row, 10 gives TileX = 9 % 8 = 1 and TileY = 9
		/// / 8 = 1.
		/// </summary>
		public byte DrawTile {
			get { return EditLayer.TileSet.GetTile(TileSelector.TileX, TileSelector.TileY); }
			set {
				TileSelector.TileX = (value - 1) % EditLayer.TileSet.NumTilesX;
				TileSelector.TileY = (value - 1) / EditLayer.TileSet.NumTilesX;
				TileSelector.UpdateContentLayout();
			}
		}

		private UndoHistory<TileUndoEntry> undoHistory;
		/// <summary>
		/// Assigning a history also resets the clean point, so a new history starts out not dirty.
		/// </summary>
		public UndoHistory<TileUndoEntry> UndoHistory {
			get { return undoHistory; }
			set {
				undoHistory = value;
				undoPtr = undoHistory.GetUndoPtr();
			}
		}
		public bool IsDirty { get { return undoPtr != UndoHistory.GetUndoPtr(); } }

		public void ClearDirty() {
			undoPtr = UndoHistory.GetUndoPtr();
		}

		/// <summary>
		/// When an override returns false, cut and copy store only the edit layer and add null for
		/// the other layers, so clipboard slots keep the same indices as the layers.
		/// </summary>
		public virtual bool SelectAllLayers { get { return true; } }
		public Rectangle SelectionRectangle { get; private set; }
		/// <summary>
		/// Only controls whether the outline is shown; SelectionRectangle keeps its value while
		/// this is false.
		/// </summary>
		bool haveSelection;

		public bool ShowOnlyActiveLayer { get; set; }
		public CopyData CopyData { get; set; }

		EditElement editElement;
		AbsoluteElementWrapper selectWrapper;
		NinePatch selectOutline;
		TextBlock coordinates;
		List<TileLayer> editLayers;
		public List<TileLayer> EditLayers {
			get {
				return editLayers;
			}
			set {
				editLayers = value;
				// Replacing the layer list always makes layer 0 the edit layer.
				SetEditLayer(0);
			}
		}


		public TileLevelEditor(TileContext tileContext) {
			SetTileContext(tileContext);
		}

		public TileLevelEditor() : base() {
			Instance = this;
			UpdateWhenPaused = false;
			DrawScene = true;

			Scene = new PixPixelScene();

			editElement = new EditElement();
			editElement.HorizontalAlignment = EHorizontalAlignment.Stretch;
			editElement.VerticalAlignment = EVerticalAlignment.Stretch;
			// Inserted at the front of outerDock's children instead of appended, so the other
			// docked UI comes after it in child order.
			outerDock.Children.Insert(0, editElement);

			VerticalStack bottomBar = new VerticalStack();
			bottomBar.HorizontalAlignment = EHorizontalAlignment.Left;
			bottomBar.VerticalAlignment = EVerticalAlignment.Bottom;
			mainDock.Children.Add(bottomBar);

			selectWrapper = new AbsoluteElementWrapper() { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
			outerDock.Children.Add(selectWrapper);
			selectOutline = new NinePatch("SelectionOutline") { Color = new PixColor(255, 255, 255, 128) };
			selectWrapper.Child = selectOutline;

			CopyData = new CopyData();
			// The history calls back into DoUndo, DoRedo and CreateUndo to apply and build
			// entries.
			UndoHistory = new UndoHistory<TileUndoEntry>(DoUndo, DoRedo, CreateUndo);

			ConfineCameraToLevel = true;
		}

		public override void Start() {
			base.Start();

			// Stop pops this scene, so Start and Stop must be paired.
			PixGame.Instance.PushScene(Scene);

			haveSelection = false;
		}

		public virtual void UpdateContext() {
			if (MiniMap != null) {
				UpdateMiniMap();
			}
		}

		/// <summary>
		/// The screen size is given in tiles: a 1280 by 720 screen with 16 pixel tiles at scale 2
		/// is 40 by 22 tiles, since the division is integer.
		/// </summary>
		void UpdateMiniMap() {
			UpdateMiniMapScale();

			MiniMap.SetSceneSize(TileContext.NumTilesX, TileContext.NumTilesY);
			MiniMap.SetScreenSize(PixGame.Instance.ScreenWidth / (TileContext.TileSize * TileContext.Scale),
				PixGame.Instance.ScreenHeight / (TileContext.TileSize * TileContext.Scale));
			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}

		void UpdateMiniMapScale() {
			MiniMap.TileSize = TileContext.TileSize * TileContext.Scale;
			MiniMap.SetScreenSize(PixGame.Instance.ScreenWidth / (TileContext.TileSize * TileContext.Scale),
				PixGame.Instance.ScreenHeight / (TileContext.TileSize * TileContext.Scale));
		}

		public override void Stop() {
			base.Stop();

			// Entries are cleared before the scene objects are removed, so no undo can touch a
			// level that has been left.
			UndoHistory.ClearUndo();

			Scene.RemoveAllObjects();
			PixGame.Instance.PopScene();

			if (MiniMap != null) {
				MiniMap.DestroyImage();
			}
		}

		/// <summary>
		/// An entry covers the inclusive run X1 to X2 on row Y, all set to one Tile. Cut and paste
		/// make single-cell entries where X1 equals X2.
		/// </summary>
		protected virtual void DoUndo(TileUndoEntry undo) {
			for (int i = undo.X1; i <= undo.X2; i++) {
				EditLayers[undo.Layer].Tiles[i, undo.Y] = undo.Tile;
				if (MiniMap != null) {
					MiniMap.UpdateMapImage(i, undo.Y);
				}
			}
		}

		/// <summary>
		/// Redo uses the same write because an entry just holds the tile to put back, whichever
		/// direction it is applied in.
		/// </summary>
		protected virtual void DoRedo(TileUndoEntry redo) {
			DoUndo(redo);
		}

		/// <summary>
		/// Reads the current tile at (X1, Y) only, which is exact for the single-cell entries made
		/// by cut and paste.
		/// </summary>
		protected virtual TileUndoEntry CreateUndo(TileUndoEntry undo) {
			return new TileUndoEntry {
				Layer = undo.Layer,
				X1 = undo.X1,
				X2 = undo.X2,
				Y = undo.Y,
				Tile = EditLayers[undo.Layer].Tiles[undo.X1, undo.Y],
			};
		}

		public void SetTileContext(TileContext context) {
			TileContext = context;
		}

		public virtual void CreateLevel(int width, int height) {
		}

		public virtual void CancelCreateLevel() {
		}

		public virtual void ResizeLevel(int width, int height) {
			// Undo entries hold coordinates that may fall outside the new size, so the history is
			// dropped before any layer is resized.
			UndoHistory.ClearUndo();

			foreach (TileLayer layer in EditLayers) {
				layer.Resize(width, height);
			}
			TileContext.NumTilesX = width;
			TileContext.NumTilesY = height;
			UpdateMiniMap();
		}

		/// <summary>
		/// pos is not checked against the list; an out-of-range value throws when the indexer is
		/// read.
		/// </summary>
		public virtual void SetEditLayer(int pos) {
			EditLayerPos = pos;

			if (editLayers == null) {
				editElement.EditLayer = null;
				TileSelector.TileSet = null;
				return;
			}

			editElement.EditLayer = editLayers[EditLayerPos];

			TileSelector.TileSize = TileContext.TileSize;

			// Don't do this if we already have a selector for this tile set.
			if (TileSelector.TileSet != editElement.EditLayer.TileSet) {
				TileSelector.TileSet = editElement.EditLayer.TileSet;
			}
		}

		public void SetCamera(float x, float y) {
			Scene.CameraX = x;
			Scene.CameraY = y;
		}

		/// <summary>
		/// Keeps the screen center fixed in unscaled coordinates. With the camera at (0, 0), a 1280
		/// by 720 screen and scale 2, the center is (320, 180); at scale 4 the camera moves to
		/// (1280, 720) minus (640, 360), which is (640, 360).
		/// </summary>
		public void SetScale(int scale) {
			Vector2 unscaledCenter = new Vector2(PixGame2D.Instance.CameraX + PixGame.Instance.ScreenWidth / 2, PixGame2D.Instance.CameraY + PixGame.Instance.ScreenHeight / 2) / TileContext.Scale;
			TileContext.Scale = scale;
			Vector2 cameraPosition = unscaledCenter * TileContext.Scale - new Vector2(PixGame.Instance.ScreenWidth / 2, PixGame.Instance.ScreenHeight / 2);

			PixGame2D.Instance.CameraX = cameraPosition.X;
			PixGame2D.Instance.CameraY = cameraPosition.Y;

			UpdateMiniMapScale();
		}

		/// <summary>
		/// Begins a one-tile selection at the given tile, replacing any earlier one.
		/// </summary>
		public void SetSelectionStart(int x, int y) {
			haveSelection = true;

			SelectionRectangle = new Rectangle(x, y, 1, 1);
		}

		public void SetSelectionEnd(int x, int y) {
			int x1 = Math.Min(SelectionRectangle.X, x);
			int y1 = Math.Min(SelectionRectangle.Y, y);
			// Right and Bottom are exclusive, so the selection grows to include the new point's
			// tile and never shrinks. Dragging back toward the start leaves it at its widest extent.
			int x2 = Math.Max(SelectionRectangle.Right, x + 1);
			int y2 = Math.Max(SelectionRectangle.Bottom, y + 1);

			// Starting at (5, 5) and ending at (2, 8): x1 = 2, y1 = 5, x2 = max(6, 3) = 6, y2 =
			// max(6, 9) = 9, giving (2, 5, 4, 4).
			SelectionRectangle = new Rectangle(x1, y1, x2 - x1, y2 - y1);
		}

		public void SetSelectionRectangle(Rectangle rect) {
			haveSelection = true;
			// Normalizes a negative width or height: (5, 5, -3, 2) has X 5 above Right 2 and
			// becomes (2, 5, 3, 2). The result is then at least one tile in each direction.
			if (rect.X > rect.Right || rect.Y > rect.Bottom) {
				rect = new Rectangle(Math.Min(rect.X, rect.Right), Math.Min(rect.Y, rect.Bottom), Math.Abs(rect.Width), Math.Abs(rect.Height));
			}

			if (rect.Width < 1)
				rect.Width = 1;
			if (rect.Height < 1)
				rect.Height = 1;

			SelectionRectangle = rect;
		}

		public void ClearSelectionRectangle() {
			haveSelection = false;

			SelectionRectangle = Rectangle.Empty;
		}

		/// <summary>
		/// The selection is first clipped to the level. The clipboard size is written even when the
		/// clip is empty, and Layers stays cleared in that case, so a later AnchorPaste does
		/// nothing.
		/// </summary>
		public void CutSelection() {
			CopyData.Layers.Clear();

			Rectangle intersection = Rectangle.Intersect(new Rectangle(0, 0, TileContext.NumTilesX, TileContext.NumTilesY), SelectionRectangle);
			CopyData.Width = intersection.Width;
			CopyData.Height = intersection.Height;

			// If the selection 0-dimensional or totally outside of the bounds, don't cut anything.
			if (intersection.Width <= 0 || intersection.Height <= 0)
				return;

			SelectionRectangle = intersection;

			// All the cell entries below go into one undo group begun here.
			UndoHistory.BeginUndo();

			for (int l = 0; l < EditLayers.Count; l++) {
				TileLayer layer = EditLayers[l];
				if (!SelectAllLayers && layer != EditLayer) {
					CopyData.Layers.Add(null);
					continue;
				}


				byte[,] copy = new byte[SelectionRectangle.Width, SelectionRectangle.Height];
				CopyData.Layers.Add(copy);

				for (int y = SelectionRectangle.Y; y < SelectionRectangle.Bottom; y++) {
					for (int x = SelectionRectangle.X; x < SelectionRectangle.Right; x++) {
						// The entry is made before the tile is cleared, so it holds the old value;
						// tile 0 acts as empty, and paste skips it unless overwriteAll is set.
						UndoHistory.AddUndo(new TileUndoEntry { Layer = (byte)l, X1 = (ushort)x, X2 = (ushort)x, Y = (ushort)y, Tile = layer.Tiles[x, y] });

						copy[x - SelectionRectangle.X, y - SelectionRectangle.Y] = layer.Tiles[x, y];
						layer.Tiles[x, y] = 0;
					}
				}
			}

			if (MiniMap != null) {
				// Only the cut region of the minimap is redrawn, then its image data is pushed.
				MiniMap.UpdateMapImage(SelectionRectangle);
				MiniMap.UpdateImageData();
			}
		}

		/// <summary>
		/// Same clipping and layer layout as CutSelection, but the level is left unchanged and no
		/// undo is recorded.
		/// </summary>
		public void CopySelection() {
			CopyData.Layers.Clear();

			Rectangle intersection = Rectangle.Intersect(new Rectangle(0, 0, TileContext.NumTilesX, TileContext.NumTilesY), SelectionRectangle);
			CopyData.Width = intersection.Width;
			CopyData.Height = intersection.Height;

			// If the selection 0-dimensional or totally outside of the bounds, don't copy anything.
			if (intersection.Width <= 0 || intersection.Height <= 0)
				return;

			SelectionRectangle = intersection;

			foreach (TileLayer layer in EditLayers) {
				if (!SelectAllLayers && layer != EditLayer) {
					CopyData.Layers.Add(null);
					continue;
				}

				byte[,] copy = new byte[SelectionRectangle.Width, SelectionRectangle.Height];
				CopyData.Layers.Add(copy);
				for (int y = SelectionRectangle.Y; y < SelectionRectangle.Bottom; y++) {
					for (int x = SelectionRectangle.X; x < SelectionRectangle.Right; x++) {
						copy[x - SelectionRectangle.X, y - SelectionRectangle.Y] = layer.Tiles[x, y];
					}
				}
			}
		}

		/// <summary>
		/// Pastes at the selection's top-left corner and leaves destination tiles alone where the
		/// clipboard holds 0.
		/// </summary>
		public void AnchorPaste() {
			AnchorPaste(SelectionRectangle.X, SelectionRectangle.Y, false);
		}

		/// <summary>
		/// If SelectAllLayers is false, every pass writes to the current edit layer, and only the
		/// slot that was the edit layer at copy time is non-null, so the copy can land in a
		/// different layer. Cells falling outside the level are skipped one by one, so a paste over
		/// an edge is partly applied. With overwriteAll, zeros are written too and clear the
		/// destination.
		/// </summary>
		public void AnchorPaste(int startX, int startY, bool overwriteAll) {
			if (CopyData == null || CopyData.Layers.Count == 0) {
				return;
			}

			UndoHistory.BeginUndo();

			int width = CopyData.Width;
			int height = CopyData.Height;

			for (int l = 0; l < EditLayers.Count; l++) {
				TileLayer layer = EditLayers[l];
				byte layerPos = (byte)l;
				if (!SelectAllLayers) {
					layer = EditLayer;
					layerPos = (byte)EditLayerPos;
				}

				byte[,] copyLayer = CopyData.Layers[l];
				if (copyLayer == null) {
					continue;
				}

				for (int y = 0; y < height; y++) {
					for (int x = 0; x < width; x++) {
						int realX = startX + x;
						int realY = startY + y;

						// Skip tiles outside of the level.
						if (realX < 0 || realX >= TileContext.NumTilesX || realY < 0 || realY >= TileContext.NumTilesY) {
							continue;
						}

						if (overwriteAll || copyLayer[x, y] != 0) {
							UndoHistory.AddUndo(new TileUndoEntry { Layer = layerPos, X1 = (ushort)(startX + x), X2 = (ushort)(startX + x), Y = (ushort)(startY + y), Tile = layer.Tiles[startX + x, startY + y] });
							layer.Tiles[startX + x, startY + y] = copyLayer[x, y];
						}
					}
				}
			}

			if (MiniMap != null) {
				// The redrawn minimap area is the paste area clipped to the level.
				MiniMap.UpdateMapImage(Rectangle.Intersect(new Rectangle(startX, startY, width, height), new Rectangle(0, 0, TileContext.NumTilesX, TileContext.NumTilesY)));
				MiniMap.UpdateImageData();
			}
		}

		protected Rectangle levelRect;

		public override void Update(float secondsElapsed) {
			base.Update(secondsElapsed);

			// Level size in pixels, recomputed each frame.
			levelRect = new Rectangle(0, 0, TileContext.Width, TileContext.Height);

			// An axis is clamped only when the level is larger than the screen on it. A level 3200
			// pixels wide on a 1280 pixel screen keeps CameraX between 0 and 1920.
			if (ConfineCameraToLevel) {
				if (PixGame.Instance.ScreenWidth < levelRect.Width) {
					if (Scene.CameraX < 0) {
						Scene.CameraX = 0;
					} else if (Scene.CameraX > levelRect.Width - PixGame.Instance.ScreenWidth) {
						Scene.CameraX = levelRect.Width - PixGame.Instance.ScreenWidth;
					}
				}
				if (PixGame.Instance.ScreenHeight < levelRect.Height) {
					if (Scene.CameraY < 0) {
						Scene.CameraY = 0;
					} else if (Scene.CameraY > levelRect.Height - PixGame.Instance.ScreenHeight) {
						Scene.CameraY = levelRect.Height - PixGame.Instance.ScreenHeight;
					}
				}
			}

			if (MiniMap != null) {
				// The minimap offset is the camera position in tiles: camera 320 with 16 pixel
				// tiles at scale 2 gives 10.
				int miniX = (int)(PixGame2D.Instance.CameraX / (TileContext.TileSize * TileContext.Scale));
				int miniY = (int)(PixGame2D.Instance.CameraY / (TileContext.TileSize * TileContext.Scale));
				MiniMap.SetOffset(miniX, miniY);
				MiniMap.UpdateContentLayout();
			}

			// Input is handled after the camera has been clamped for this frame.
			HandleInput();
		}

		public virtual void HandleInput() {
		}

		public virtual bool HandleTouch(PixTouch scaledTouch, PixTouch originalTouch) {
			return false;
		}

		public virtual bool HandleGesture(PixGesture scaledGesture, PixGesture originalGesture) {
			return false;
		}

		public virtual void Save() {
			// Override me!
		}

		/// <summary>
		/// Returns the visible tile range clipped to the level, padded by two tiles for cells
		/// partly on screen. With camera (100, 0), scale 2, 16 pixel tiles and a 1280 by 720
		/// screen: X = 3, Y = 0, width 40 + 2 = 42, height 22 + 2 = 24.
		/// </summary>
		protected Rectangle GetScreenRectangle(float scale) {
			var rect = new Rectangle((int)(PixGame2D.Instance.CameraX / scale / TileContext.TileSize), (int)(PixGame2D.Instance.CameraY / scale / TileContext.TileSize),
				(int)(PixGame.Instance.ScreenWidth / scale) / TileContext.TileSize + 2, (int)(PixGame.Instance.ScreenHeight / scale) / TileContext.TileSize + 2);
			Rectangle levelRect = new Rectangle(0, 0, TileContext.NumTilesX, TileContext.NumTilesY);
			int x1 = Math.Max(rect.X, levelRect.X);
			int y1 = Math.Max(rect.Y, levelRect.Y);
			int x2 = Math.Min(rect.Right, levelRect.Right);
			int y2 = Math.Min(rect.Bottom, levelRect.Bottom);
			return new Rectangle(x1, y1, x2 - x1, y2 - y1);
		}

		/// <summary>
		/// Other layers: collision and None layers draw in collisionColor and other types in the
		/// faint tint; with this set, collision and None layers draw white and other types are not
		/// drawn.
		/// </summary>
		bool viewLevel = false;

		public override void DrawImages() {
			base.DrawImages();

			// Without layers nothing is drawn, and the selection outline's visibility is left as
			// it was.
			if (editLayers == null) {
				return;
			}

			PixColor collisionColor = PixColor.White;
			PixColor faintColor = new PixColor(255, 200, 200, 50);

			Rectangle screenRect = GetScreenRectangle(TileContext.Scale);

			// Only the edit layer is drawn, even if it is marked hidden.
			if (ShowOnlyActiveLayer) {
				EditLayer.Draw(PixColor.White, TileContext.Scale, screenRect);
			} else {
				foreach (TileLayer layer in editLayers) {
					if (!layer.Visible)
						continue;

					if (layer == editElement.EditLayer) {
						layer.Draw(PixColor.White, TileContext.Scale, screenRect);
					} else {
						if (layer == null) {
							continue;
						}
						if (layer.LayerType == ETileLayerType.Collision || layer.LayerType == ETileLayerType.None) {
							if (viewLevel) {
								layer.Draw(PixColor.White, TileContext.Scale, screenRect);
							} else {
								layer.Draw(collisionColor, TileContext.Scale, screenRect);
							}
						} else if (!viewLevel) {
							layer.Draw(faintColor, TileContext.Scale, screenRect);
						}
					}
				}
			}

			if (haveSelection) {
				selectWrapper.Visible = true;
				// Tile units become screen pixels: X 10 with 16 pixel tiles, scale 2 and camera 64
				// gives 10 * 32 - 64 = 256.
				selectWrapper.XOffset = SelectionRectangle.X * TileContext.TileSize * TileContext.Scale - PixGame2D.Instance.CameraX;
				selectWrapper.YOffset = SelectionRectangle.Y * TileContext.TileSize * TileContext.Scale - PixGame2D.Instance.CameraY;
				selectOutline.Width = SelectionRectangle.Width * TileContext.TileSize * TileContext.Scale;
				selectOutline.Height = SelectionRectangle.Height * TileContext.TileSize * TileContext.Scale;
				selectWrapper.UpdateContentLayout();
			} else {
				selectWrapper.Visible = false;
			}
		}
	}

	/// <summary>
	/// Converts each touch and gesture from screen pixels to fractional tile coordinates, by adding
	/// the camera and dividing by tile size times scale: (100, 50) with camera (60, 0) and 32 pixel
	/// tiles gives (5, 1.5625). EditLayer must be set before any input arrives.
	/// </summary>
	public class EditElement : UIElement {
		public TileLayer EditLayer { get; set; }

		int touchID;

		public override bool HandleTouch(PixTouch touch) {
			var scaledTouch = touch;
			scaledTouch.Position += new Vector2(PixGame2D.Instance.CameraX, PixGame2D.Instance.CameraY);
			scaledTouch.Position = scaledTouch.Position / (EditLayer.TileContext.TileSize * EditLayer.TileContext.Scale);

			switch (touch.TouchState) {
			case EPixTouchState.Pressed:
				touchID = touch.TouchID;
				// The touch is captured on press so that its moves and release keep coming here;
				// release frees the ID stored at the last press.
				CaptureTouch(touch);
				break;
			case EPixTouchState.Released:
				ReleaseTouch(touchID);
				break;
			}

			// The editor receives both the tile-space touch and the untouched original.
			return TileLevelEditor.Instance.HandleTouch(scaledTouch, touch);
		}

		public override bool HandleGesture(PixGesture gesture) {
			var scaledGesture = gesture;

			scaledGesture.Position += new Vector2(PixGame2D.Instance.CameraX, PixGame2D.Instance.CameraY);
			scaledGesture.Position = scaledGesture.Position / (EditLayer.TileContext.TileSize * EditLayer.TileContext.Scale);

			return TileLevelEditor.Instance.HandleGesture(scaledGesture, gesture);
		}
	}
}
