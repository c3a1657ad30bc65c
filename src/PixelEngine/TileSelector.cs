/*
 * Provides a tile palette with two modes: minimized shows the chosen tile as a small clickable
 * thumbnail at the top, and maximized stretches over the screen with the whole tile sheet, a
 * highlight box and a Close button. TileSelectionArea lies over the sheet and turns touches into
 * TileX and TileY; a hold shows an enlarged view of the tile, and tapping the tile that was
 * already chosen minimizes again. Assigning TileSet loads the sheet into all three image elements,
 * computes their scales and resets the choice to (0, 0). UpdateContentLayout has to run after
 * TileX or TileY change for the highlight and thumbnail to follow. While maximized, every touch
 * and gesture is reported as handled.
 */
using System;

namespace PixelEngine {
	public class TileSelector : UIElementWrapper {
		ImageElement image;
		AbsoluteElementWrapper highlightWrapper;
		NinePatch highlightImage = new NinePatch("SelectionOutline");

		public int TileX { get; set; }
		public int TileY { get; set; }
		public int TileSize { get; set; }
		public int NumTilesX { get; private set; }
		public int NumTilesY { get; private set; }

		AbsoluteElementWrapper tileZoomWrapper;
		ImageElement zoomImage;

		/// <summary>
		/// Forwards to the sheet image's scale, so hit tests and highlight placement stay aligned
		/// with the drawn sheet.
		/// </summary>
		public float Scale {
			get { return image.Scale; }
			set { image.Scale = value; }
		}

		/// <summary>
		/// Enlargement of the hold zoom relative to the sheet; 3 by default.
		/// </summary>
		public float ZoomScale { get; set; }

		TileSet tileSet;
		public TileSet TileSet {
			get {
				return tileSet;
			}
			set {
				tileSet = value;
				// With no set, the images are cleared, the counts become zero and the scale
				// returns to 1.
				if (value == null) {
					image.Image = null;
					zoomImage.Image = null;
					minimizedTileImage.Image = null;
					NumTilesX = NumTilesY = 0;
					Scale = 1;
				} else {
					image.Image = value.TileImage;
					zoomImage.Image = value.TileImage;
					minimizedTileImage.Image = value.TileImage;
					minimizedTileImage.Width = TileSize * minimizedTileImage.Scale;
					minimizedTileImage.Height = TileSize * minimizedTileImage.Scale;
					NumTilesX = value.NumTilesX;
					NumTilesY = value.NumTilesY;

					// The thumbnail aims at 32 pixels with integer division: 16 pixel tiles give
					// scale 2, 8 give 4, and 48 give 0, raised to 1.
					minimizedTileImage.Scale = Math.Max(1, 32 / TileSize);
					minimizedTileImage.Width = TileSize * minimizedTileImage.Scale;
					minimizedTileImage.Height = TileSize * minimizedTileImage.Scale;
					// The sheet is fitted by its row count against screen height, using integer
					// division. With a 720 pixel screen, 16 pixel tiles and 16 rows, the scale is 2.
					// A sheet taller than the screen is shrunk to fit it.
					Scale = Math.Min(Math.Max(1, PixGame.Instance.ScreenHeight / (TileSize * NumTilesY)), (float)PixGame.Instance.ScreenHeight / (TileSize * NumTilesY));
				}
				// Runs on every assignment, including the same set again, which is why the editor
				// only assigns a changed set.
				TileX = TileY = 0;
			}
		}

		public PixColor ImageBackgroundColor {
			get { return image.BackgroundColor; }
			set { image.BackgroundColor = value; }
		}

		Dock maximizedDock;
		Dock minimizedDock;
		ImageElement minimizedTileImage;

		/// <summary>
		/// The mode is known only by which dock is the current child.
		/// </summary>
		public bool IsMinimized {
			get {
				return Child == minimizedDock;
			}
		}

		public TileSelector() : base() {
			maximizedDock = new Dock { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
			Dock imageDock = new Dock { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center };
			maximizedDock.Children.Add(imageDock);

			minimizedDock = new Dock { HorizontalAlignment = EHorizontalAlignment.Left, VerticalAlignment = EVerticalAlignment.Top };
			Border border = new Border(PixColor.White, PixUI.DefaultScale * 2);
			minimizedDock.Children.Add(border);
			minimizedTileImage = new ImageElement {
				ClickAction = element => {
					PixGame.Instance.PlaySound("MenuSelect");
					Maximize();
				}
			};
			border.Child = minimizedTileImage;

			image = new ImageElement();
			imageDock.Children.Add(image);

			ZoomScale = 3;
			tileZoomWrapper = new AbsoluteElementWrapper { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch, Visible = false };
			imageDock.Children.Add(tileZoomWrapper);

			highlightWrapper = new AbsoluteElementWrapper { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
			imageDock.Children.Add(highlightWrapper);
			highlightWrapper.Child = highlightImage;

			// The selection area is added last and stretched over the same dock as the image, zoom
			// and highlight.
			imageDock.Children.Add(new TileSelectionArea(this) { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch });

			maximizedDock.Children.Add(new TextTouchButton("MenuBack", "Close") {
				HorizontalAlignment = EHorizontalAlignment.Right,
				VerticalAlignment = EVerticalAlignment.Bottom,
			});

			zoomImage = new ImageElement();
			tileZoomWrapper.Child = zoomImage;

			Minimize();
		}

		/// <summary>
		/// Holds the horizontal alignment from before Maximize so Minimize can restore it; the
		/// first Minimize, from the constructor, restores the enum's default value.
		/// </summary>
		EHorizontalAlignment alignBak;
		public void Minimize() {
			Child = minimizedDock;
			HorizontalAlignment = alignBak;
			VerticalAlignment = EVerticalAlignment.Top;
			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}

		public void Maximize() {
			Child = maximizedDock;
			alignBak = HorizontalAlignment;
			HorizontalAlignment = EHorizontalAlignment.Stretch;
			VerticalAlignment = EVerticalAlignment.Stretch;
			PixGame.Instance.UserInterface.NeedLayoutUpdate = true;
		}

		public override void UpdateContentLayout() {
			base.UpdateContentLayout();

			// The thumbnail shows the chosen cell of the sheet: tile (3, 2) at 16 pixels is the
			// source (48, 32, 16, 16).
			minimizedTileImage.SourceRectangle = new Microsoft.Xna.Framework.Rectangle(TileX * TileSize, TileY * TileSize, TileSize, TileSize);

			if (tileZoomWrapper.Visible) {
				zoomImage.SourceRectangle = new Microsoft.Xna.Framework.Rectangle(TileX * TileSize, TileY * TileSize, TileSize, TileSize);
				zoomImage.Scale = Scale * ZoomScale;
				// Centers the enlarged tile on its cell: with ZoomScale 3, TileX 3, 16 pixel tiles
				// and Scale 2, the offset is (3.5 - 1.5) * 32 = 64, so the zoom spans three cells
				// around the tile and the highlight follows it.
				tileZoomWrapper.XOffset = (TileX + 0.5f - ZoomScale / 2) * TileSize * Scale;
				tileZoomWrapper.YOffset = (TileY + 0.5f - ZoomScale / 2) * TileSize * Scale;
				highlightImage.Width = TileSize * Scale * ZoomScale;
				highlightImage.Height = TileSize * Scale * ZoomScale;
				highlightWrapper.XOffset = tileZoomWrapper.XOffset;
				highlightWrapper.YOffset = tileZoomWrapper.YOffset;
				tileZoomWrapper.UpdateContentLayout();
			} else {
				highlightImage.Width = TileSize * Scale;
				highlightImage.Height = TileSize * Scale;
				highlightWrapper.XOffset = TileX * TileSize * Scale;
				highlightWrapper.YOffset = TileY * TileSize * Scale;
			}
			highlightWrapper.UpdateContentLayout();
		}

		public override bool HandleTouch(PixTouch touch) {
			if (IsMinimized) {
				return base.HandleTouch(touch);
			} else {
				// While maximized the result is discarded and true returned, so the touch counts
				// as handled even if no child took it.
				base.HandleTouch(touch);
				return true;
			}
		}
		public override bool HandleGesture(PixGesture gesture) {
			if (IsMinimized) {
				return base.HandleGesture(gesture);
			} else {
				base.HandleGesture(gesture);
				return true;
			}
		}

		public override void HandleInput(PixInputManager inputManager) {
			if (IsMinimized) {
				base.HandleInput(inputManager);
			} else {
				// While maximized only the back button is checked, and child input handling is
				// skipped.
				if (inputManager.WasClicked("MenuBack")) {
					PixGame.Instance.PlaySound("MenuBack");
					Minimize();
				}
			}
		}

		public void ShowZoom() {
			tileZoomWrapper.Visible = true;
			// The zoom takes the selector's background color, so the enlarged tile is drawn over
			// the same color as the sheet.
			zoomImage.BackgroundColor = BackgroundColor;
			UpdateContentLayout();
		}

		public void HideZoom() {
			tileZoomWrapper.Visible = false;
			UpdateContentLayout();
		}
	}

	class TileSelectionArea : UIElement {
		TileSelector tileSelector;

		public TileSelectionArea(TileSelector tileSelector) {
			this.tileSelector = tileSelector;
		}

		int lastTileX, lastTileY;

		/// <summary>
		/// The touch position is made relative to the area, then divided by the drawn tile size;
		/// the result is not clamped to NumTilesX or NumTilesY.
		/// </summary>
		public override bool HandleTouch(PixTouch touch) {
			touch.Position -= ContentLayout.Offset;
			switch (touch.TouchState) {
			case EPixTouchState.Pressed:
			case EPixTouchState.Moved:
				// The tile chosen before this press is kept so a later tap can tell whether the
				// same tile was tapped again.
				if (touch.TouchState == EPixTouchState.Pressed) {
					lastTileX = tileSelector.TileX;
					lastTileY = tileSelector.TileY;
				}
				tileSelector.TileX = (int)(touch.Position.X / (tileSelector.TileSize * tileSelector.Scale));
				tileSelector.TileY = (int)(touch.Position.Y / (tileSelector.TileSize * tileSelector.Scale));
				tileSelector.UpdateContentLayout();
				break;
			case EPixTouchState.Released:
			// Ending the touch always hides the zoom that a hold may have shown.
			case EPixTouchState.Cancelled:
				tileSelector.HideZoom();
				break;
			}
			return true;
		}

		public override bool HandleGesture(PixGesture gesture) {
			switch (gesture.GestureType) {
			case EPixGestureType.Tap:
			case EPixGestureType.DoubleTap:
				// Minimizes only if the press left the choice unchanged, so tapping a new tile
				// selects it and keeps the sheet open.
				if (lastTileX == tileSelector.TileX && lastTileY == tileSelector.TileY)
					tileSelector.Minimize();
				break;
			case EPixGestureType.Hold:
				tileSelector.ShowZoom();
				break;
			}
			return true;
		}
	}
}
