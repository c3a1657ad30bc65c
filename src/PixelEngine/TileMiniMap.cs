using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// A small picture of the editor's level, one pixel per tile, with an outline around the
    /// part shown on screen. Each pixel is the average colour of the frontmost tile in that cell.
    /// Touching it moves the camera to centre on the touched point.
    /// </summary>
    public class TileMiniMap : UIElement
    {
        TileLevelEditor editor;
        PixImage mapImage;
        int sceneWidth, sceneHeight;
        float screenWidth, screenHeight;
        float offsetX, offsetY;

        /// <summary>
        /// Average colour of every tile of a tile set, by 0-based index.
        /// </summary>
        Dictionary<TileSet, PixColor[]> tileColors = new Dictionary<TileSet, PixColor[]>();

        /// <summary>
        /// Outline strips around the on-screen part, recomputed in UpdateContentLayout.
        /// </summary>
        Rectangle top, bottom, left, right;
        Rectangle src = new Rectangle(0, 0, 0, 0);

        int touchID;

        /// <summary>
        /// Size of one tile on screen, in pixels; turns a touched map cell into a camera position.
        /// </summary>
        public float TileSize { get; set; }

        /// <summary>
        /// The map reads the tiles of the editor's EditLayers.
        /// </summary>
        public TileMiniMap(TileLevelEditor editor)
        {
            this.editor = editor;
            HorizontalAlignment = EHorizontalAlignment.Right;
            VerticalAlignment = EVerticalAlignment.Top;
        }

        /// <summary>
        /// Sets the level size in tiles, rebuilding the map image and drawing every cell.
        /// </summary>
        public void SetSceneSize(int width, int height)
        {
            DestroyImage();
            sceneWidth = width;
            sceneHeight = height;
            mapImage = new PixImage(width, height, true);
            UpdateMapImage(new Rectangle(0, 0, width, height));
            UpdateImageData();
        }

        /// <summary>
        /// Sets the size of the screen, in tiles.
        /// </summary>
        public void SetScreenSize(float width, float height)
        {
            screenWidth = width;
            screenHeight = height;
        }

        /// <summary>
        /// Sets the tile at the top-left corner of the screen.
        /// </summary>
        public void SetOffset(float x, float y)
        {
            offsetX = x;
            offsetY = y;
        }

        /// <summary>
        /// Redraws the pixel of one cell. The texture changes only on UpdateImageData.
        /// </summary>
        public void UpdateMapImage(int x, int y)
        {
            mapImage.SetPixel(x, y, GetCellColor(x, y));
        }

        /// <summary>
        /// Redraws the pixels of a rectangle of cells. The texture changes only on
        /// UpdateImageData.
        /// </summary>
        public void UpdateMapImage(Rectangle rectangle)
        {
            for (int y = rectangle.Y; y < rectangle.Bottom; y++)
            {
                for (int x = rectangle.X; x < rectangle.Right; x++)
                {
                    UpdateMapImage(x, y);
                }
            }
        }

        /// <summary>
        /// Copies the redrawn pixels to the map's texture.
        /// </summary>
        public void UpdateImageData()
        {
            mapImage.UpdateImageData();
        }

        /// <summary>
        /// Releases the map's texture; SetSceneSize builds a new one.
        /// </summary>
        public void DestroyImage()
        {
            if (mapImage != null)
            {
                mapImage.Destroy();
                mapImage = null;
            }
        }

        /// <summary>
        /// The colour of the tile in the frontmost layer (lowest Depth) that has one in this cell;
        /// Transparent when no layer does.
        /// </summary>
        PixColor GetCellColor(int x, int y)
        {
            PixColor color = PixColor.Transparent;
            if (editor.EditLayers == null)
            {
                return color;
            }

            float frontDepth = float.MaxValue;
            foreach (TileLayer layer in editor.EditLayers)
            {
                if (layer.TileSet == null || layer.Depth >= frontDepth)
                {
                    continue;
                }
                byte tile = layer.Tiles[x, y];
                PixColor[] colors = GetTileColors(layer.TileSet);
                // Tile values are 1-based; 0 is an empty cell.
                if (tile > 0 && tile - 1 < colors.Length)
                {
                    color = colors[tile - 1];
                    frontDepth = layer.Depth;
                }
            }
            return color;
        }

        /// <summary>
        /// Averages the pixels of every tile of the set, once per set.
        /// </summary>
        PixColor[] GetTileColors(TileSet tileSet)
        {
            PixColor[] colors;
            if (tileColors.TryGetValue(tileSet, out colors))
            {
                return colors;
            }

            // Tile values are bytes, so only the first 255 indexes can be used.
            colors = new PixColor[System.Math.Min(tileSet.NumTilesX * tileSet.NumTilesY, 255)];
            PixImage image = tileSet.TileImage;
            // Whole-texture data, ActualWidth wide; the sheet sits at XOffset, YOffset in it.
            PixColor[] data = image.GetData();
            for (int i = 0; i < colors.Length; i++)
            {
                Rectangle tileRect = tileSet.GetTileRectangle((byte)i);
                int r = 0, g = 0, b = 0, a = 0;
                for (int py = tileRect.Y; py < tileRect.Bottom; py++)
                {
                    for (int px = tileRect.X; px < tileRect.Right; px++)
                    {
                        PixColor pixel = data[px + image.XOffset + (py + image.YOffset) * image.ActualWidth];
                        r += pixel.R;
                        g += pixel.G;
                        b += pixel.B;
                        a += pixel.A;
                    }
                }
                int count = tileRect.Width * tileRect.Height;
                colors[i] = new PixColor(r / count, g / count, b / count, a / count);
            }
            tileColors[tileSet] = colors;
            return colors;
        }

        protected override void GetContentSize(out float width, out float height)
        {
            width = sceneWidth;
            height = sceneHeight;
        }

        /// <summary>
        /// Places the outline of the on-screen part, cut to the map.
        /// </summary>
        public override void UpdateContentLayout()
        {
            base.UpdateContentLayout();

            Rectangle view = Rectangle.Intersect(
                new Rectangle((int)(ContentLayout.Offset.X + offsetX), (int)(ContentLayout.Offset.Y + offsetY), (int)screenWidth, (int)screenHeight),
                new Rectangle((int)ContentLayout.Offset.X, (int)ContentLayout.Offset.Y, sceneWidth, sceneHeight));
            top = new Rectangle(view.X, view.Y, view.Width, 1);
            bottom = new Rectangle(view.X, view.Bottom - 1, view.Width, 1);
            left = new Rectangle(view.X, view.Y, 1, view.Height);
            right = new Rectangle(view.Right - 1, view.Y, 1, view.Height);
        }

        protected override void DrawContents()
        {
            if (mapImage == null)
            {
                return;
            }

            float z = .5f;
            PixColor drawColor = PixColor.White.MultiplyAlpha(ContentLayout.Alpha * Alpha);
            PixGame.Instance.UIGraphicsContext.DrawImage(mapImage, (int)ContentLayout.Offset.X, (int)ContentLayout.Offset.Y, z, drawColor);
            PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref top, drawColor);
            PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref bottom, drawColor);
            PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref left, drawColor);
            PixGame.Instance.UIGraphicsContext.DrawImage(PixGame.Instance.SingleWhitePixelImage, z, ref src, ref right, drawColor);
        }

        /// <summary>
        /// Pressing or dragging on the map centres the camera on that cell; with
        /// ConfineCameraToLevel the editor then keeps it inside the level.
        /// </summary>
        public override bool HandleTouch(PixTouch touch)
        {
            switch (touch.TouchState)
            {
            case EPixTouchState.Pressed:
                // The touch is captured so dragging off the map keeps moving the camera.
                touchID = touch.TouchID;
                CaptureTouch(touch);
                CenterCamera(touch.Position);
                break;
            case EPixTouchState.Moved:
                CenterCamera(touch.Position);
                break;
            case EPixTouchState.Released:
            case EPixTouchState.Cancelled:
                ReleaseTouch(touchID);
                break;
            }
            return true;
        }

        void CenterCamera(Vector2 position)
        {
            Vector2 cell = position - ContentLayout.Offset;
            PixGame2D.Instance.CameraX = (cell.X - screenWidth / 2) * TileSize;
            PixGame2D.Instance.CameraY = (cell.Y - screenHeight / 2) * TileSize;
        }
    }
}
