using System;
using System.Collections;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PixelEngine
{
	/// <summary>
	/// A 2D image backed by a texture. It can keep an optional CPU copy of the pixels (data),
	/// and may share another image's texture through BaseImage.
	/// </summary>
	public class PixImage
	{
		#region Field Region
		static int CurrentID;

		Texture2D texture;

        /// <summary>
        /// Row-major pixels over the full texture (ActualWidth wide), not over the sub-rectangle.
        /// </summary>
        protected PixColor[] data;

        private PixColor penColor;
        

	    #endregion

		#region Property Region

        /// <summary>
        /// The width of this image, in pixels
        /// </summary>
		public int Width { get; set; }

        /// <summary>
        /// The height of this image, in pixels
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// The width of the sprite inside this image, in pixels
        /// </summary>
        public int SpriteWidth { get; set; }

        /// <summary>
        /// The height of the sprite inside this image, in pixels
        /// </summary>
        public int SpriteHeight { get; set; }
        
        /// <summary>
        /// Set this if the image has a transparent border, used in tiling.
        /// </summary>
        public bool CanTile { get; set; }

        /// <summary>
        /// a bit mask, used for checking colisions
        /// </summary>
        public BitArray BitMask { get; set; }
        
        /// <summary>
        /// used for copy-on-refrence when chaning all pixels in base and sheets of sprites data
        /// </summary>
        public PixImage BaseImage { get; protected set; }

        /// <summary>
        /// Creates a pixel image from raw color data
        /// </summary>
        /// <param name="data">the array of color data</param>
        /// <param name="width">the width of the image</param>
        /// <param name="height">the height of the image</param>
        public static PixImage FromColorData(PixColor[] data, int width, int height)
        {
            return FromColorData(data, width, height, false);
        }

        /// <summary>
        /// Creates a pixel image from raw color data
        /// </summary>
        /// <param name="data">the array of color data</param>
        /// <param name="width">the width of the image</param>
        /// <param name="height">the height of the image</param>
        /// <param name="cacheData">should the color data be cached for quick pixel access?</param>
        public static PixImage FromColorData(PixColor[] data, int width, int height, bool cacheData)
        {
            // The texture is filled from data first. The same array may then be kept as the cache,
            // so later writes to the caller's array reach the cache but not the texture until
            // UpdateImageData.
            PixImage image = null;

            var texture = new Texture2D(PixGame.Instance.GameHost.GraphicsDevice, width, height, false, SurfaceFormat.Color);

            texture.SetData<PixColor>(data);

            image = new PixImage(texture);

            if (cacheData == true)
            {
                image.data = data;
            }

            return image;
        }

		/// <summary>
        /// Gets or sets the actual texture used for drawing the image.
		/// </summary>
		public Texture2D Texture
		{
			// Views return their base's texture and ignore their own field.
			get
			{
                if (BaseImage == null)
                {
                    return texture;
                }
                else
                {
                    return BaseImage.Texture;
                }
			}

            set
            {
                // Setting a texture resets Width and Height to the full texture size, replacing
                // any sub-image size. Setting null leaves them unchanged.
                texture = value;

                if (texture != null)
                {
                    Width = ActualWidth;
                    Height = ActualHeight;
                }
            }
		}

        public virtual int ActualWidth
        {
            get
            {
                if (BaseImage == null)
                {
                    // This throws if there is neither a texture nor a base image. PixDummyImage
                    // overrides this to use Width.
                    return Texture.Width;
                }
                else
                {
                    return BaseImage.ActualWidth;
                }
            }
        }

        public virtual int ActualHeight
        {
            get
            {
                if (BaseImage == null)
                {
                    return Texture.Height;
                }
                else
                {
                    return BaseImage.ActualHeight;
                }
            }
        }

        /// <summary>
        /// The horizontal offset of this image inside the texture, in pixels
        /// </summary>
        public int XOffset { get; set; }

        /// <summary>
        /// The vertical offset of this image inside the texture, in pixels
        /// </summary>
        public int YOffset { get; set; }

		#endregion

		#region Method Region

		/// <summary>
        /// Constructs a new pixel image.
		/// </summary>
		public PixImage()
		{
		}


        /// <summary>
        /// Constructs a new pixel image with a blank texture of the given size
        /// </summary>
        /// <param name="width">The width of the image</param>
        /// <param name="height">The height of the image</param>
        public PixImage(int width, int height)
            : this(width, height, false)
        {

        }

        /// <summary>
        /// Constructs a new pixel image with a blank texture of the given size
        /// </summary>
        /// <param name="width">The width of the image</param>
        /// <param name="height">The height of the image</param>
        /// <param name="cacheData">should the color data be cached for quick pixel access later?</param>
        public PixImage(int width, int height, bool cacheData)
            : this()
        {
            Width = width;
            Height = height;
            // The texture setter overwrites Width and Height with the texture's size, which equals
            // the arguments here.
            Texture = new Texture2D(PixGame.Instance.GameHost.GraphicsDevice, width, height, false, SurfaceFormat.Color);

            if (cacheData == true)
            {
                data = new PixColor[width * height];
            }
        }

		/// <summary>
        /// Constructs a new pixel image.
		/// </summary>
		/// <param name="texture">The texture to use with the image.</param>
		public PixImage(Texture2D texture)
		{
			Texture = texture;
		}


        /// <summary>
        /// Constructs a new pixel image based off another, meaning they share the same texture.
        /// </summary>
        /// <param name="baseImage">The base image to base off of</param>
        public PixImage(PixImage baseImage)
            : this()
        {
            // No texture is set, so the view sizes itself from the base. Width and Height stay at
            // 0 until assigned.
            BaseImage = baseImage;
            // Shares the base's mask instance, not a copy.
            BitMask = baseImage.BitMask;
        }

        /// <summary>
        /// Contructs a new pixel image from a stream of raw image data, some image formats supported include .png .jpg etc
        /// </summary>
        /// <param name="stream">The stream</param>
        public PixImage(Stream stream)
            : this()
        {
            Texture = Texture2D.FromStream(PixGame.Instance.GameHost.GraphicsDevice, stream);

            this.Width = Texture.Width;
            this.Height = Texture.Height;
        }

        /// <summary>
        /// Disposes the texture for this image
        /// </summary>
        public void Destroy()
        {
            // Only an owning image disposes its texture. A view just drops its reference, so the
            // base stays usable.
            if (BaseImage == null)
            {
                Texture.Dispose();
            }

            Texture = null;

            if (data != null)
            {
                data = null;
            }
        }

        /// <summary>
        /// Returns true if this image has color data in memory for quick pixel access
        /// </summary>
        /// <returns></returns>
        public bool HaveData()
        {
            if (data != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the image data such as pixel color information from the image into memory for quick pixel access
        /// </summary>
        /// <returns>The array of color data</returns>
        public PixColor[] CacheData()
        {
            // A view and its base end up holding the same cached array.
            if (BaseImage != null)
            {
                data = BaseImage.CacheData();
            }
            else
            {
                data = GetData();
            }

            return data;
        }

        /// <summary>
        /// Gets an array of color data that makes up this image data. If the CacheData option is set, will not get new data but return a reference to its internal cache
        /// </summary>
        /// <returns>The array of color data</returns>
        public PixColor[] GetData()
        {
            return GetData(false);
        }

        /// <summary>
        /// Gets an array of color data that makes up this image data. If the CacheData option is set, will not get new data but return a reference to its internal cache
        /// </summary>
        /// <param name="forceCopy">Should the function copy the data, bypassing the caching option</param>
        /// <returns>The array of color data</returns>
        public PixColor[] GetData(bool forceCopy)
        {
            if (BaseImage != null)
            {
                return BaseImage.GetData(forceCopy);
            }
            else
            {
                // Without forceCopy, the cached array itself is returned, and writes to it change
                // the cache.
                if (forceCopy == false && data != null)
                {
                    return data;
                }
                else
                {
                    // A fresh array of the full texture size, read back from the GPU.
                    var data = new PixColor[ActualWidth * ActualHeight];
                    
                    Texture.GetData<PixColor>(data);

                    return data;
                }
            }
        }


        /// <summary>
        /// returns true if the coordinates are in the bounds for this image
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool IsInBounds(int x, int y)
        {
            // Checks against Width and Height without offsets. It says nothing about whether a
            // cache exists.
            if (x >= 0 && x < Width && y >= 0 && y < Height)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the pen color, used when the 2 parameter version of SetPixel is called
        /// </summary>
        /// <param name="color">the new pen color, or a reference to this pen color</param>
        public virtual void SetPenColor(PixColor color)
        {
            this.penColor = color;
        }

        /// <summary>
        /// Sets the pixel color, at coordinates x and y.
        /// </summary>
        /// <param name="x">the x coordinate on the image</param>
        /// <param name="y">the y coordinate on the image</param>
        /// <param name="color">The color to set the pixel to.</param>
        public virtual void SetPixel(int x, int y, PixColor color)
        {
            // Pixel access needs a cache (data not null). Coordinates are relative to the
            // sub-image and are mapped through XOffset, YOffset and ActualWidth. For example, x 2,
            // y 1 with offset (8, 4) in a 32-wide texture gives index 10 + 5*32 = 170. The texture
            // changes only after UpdateImageData.
            data[x + XOffset + (y + YOffset) * ActualWidth] = color;
        }


        /// <summary>
        /// Sets the pixel color, using the current pen color, at coordinates x and y.
        /// </summary>
        /// <param name="x">the x coordinate on the image</param>
        /// <param name="y">the y coordinate on the image</param>
        public virtual void SetPixel(int x, int y)
        {
            data[x + XOffset + (y + YOffset) * ActualWidth] = penColor;
        }

        /// <summary>
        /// returns a colors specified at x and y in the image
        /// </summary>
        /// <param name="x">the x coordinate on the image</param>
        /// <param name="y">the y coordinate on the image</param>
        public PixColor GetPixel(int x, int y)
        {
            return data[x + XOffset + (y + YOffset) * ActualWidth];
        }

        /// <summary>
        /// Indexes the full texture without offsets, for callers that already work in texture
        /// coordinates.
        /// </summary>
        public PixColor GetPixelAbsolute(int x, int y)
        {
            return data[x + (y) * ActualWidth];
        }

        /// <summary>
        /// The bit mask uses the same texture-wide indexing as data. With no mask, only fully
        /// opaque pixels count as solid.
        /// </summary>
        public bool GetMask(int x, int y)
        {
            if (BitMask != null)
            {
                return BitMask[x + XOffset + (y + YOffset) * ActualWidth];
            }
            else
            {
                return GetPixel(x, y).A == 255;
            }
        }

        /// <summary>
        /// Clears the image cache to be all transparency (0, 0, 0, 0)
        /// </summary>
        public void ClearImageData()
        {
            // Requires a cache and leaves the texture unchanged until UpdateImageData.
            Array.Clear(data, 0, data.Length);
        }

        public void ClearImageData(PixColor color)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = color;
            }
        }

        /// <summary>
        /// Updates the actual image texture with the image data (may be the cache if enabled)
        /// </summary>
        public void UpdateImageData()
        {
            UpdateImageData(false);
        }

        /// <summary>
        /// Updates the actual image texture with the image data (may be the cache if enabled)
        /// </summary>
        /// <param name="makeNoLongerReadable">not used anymore</param>
        public void UpdateImageData(bool makeNoLongerReadable)
        {
            // Pushes the cache to the texture. The argument is ignored.
            SetData(data);
        }

        /// <summary>
        /// Sets the texture with the given image data, without caching it
        /// </summary>
        /// <param name="data">the color array containing the color data</param>
        public void SetData(PixColor[] data)
        {
            SetData(data, false);
        }

        /// <summary>
        /// Sets the texture for the image with the given image data
        /// </summary>
        /// <param name="data">the color array</param>
        /// <param name="cacheData">should this data be saved for quick pixel access later?</param>
        public void SetData(PixColor[] data, bool cacheData)
        {
            // The array must match the texture's pixel count. Texture.SetData fails otherwise.
            Texture.SetData<PixColor>(data);
            if (cacheData == true)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Tells the engine to stop cacheing the image data. Meaning GetData will do a texture copy, and get the image data again, and not return the cache
        /// </summary>
        public void FreeData()
        {
            // Later pixel access fails until CacheData or SetData(..., true) runs again.
            data = null;
        }
		#endregion
	}
}
