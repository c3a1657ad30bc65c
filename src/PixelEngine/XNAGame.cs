/*
 * Hosts a PixGame on the MonoGame Game loop. It sizes the back buffer and forwards Initialize,
 * LoadContent, Update, Draw and Exiting to the PixGame, and it offers content loading, sprite
 * drawing and store links. StartGame must be called first, because it attaches the PixGame before
 * Run starts the loop that calls back into it. Sprite drawing is bracketed by BeginDrawImages and
 * EndDrawImages on one shared SpriteBatch, using a transform built from the camera and
 * PixGame.ScreenScale. When CatchExceptions is on, a failure in update or draw is kept, and every
 * later frame shows its text on a blue screen instead of running the game.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xamarin.Essentials;

namespace PixelEngine
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class XNAGame : Game
    {
        /// <summary>
        /// OpenContentStream and the Load methods use this manager. It starts as Content and can be
        /// swapped to load through another manager.
        /// </summary>
        public ContentManager ActiveContentManager { get; set; }
        /// <summary>
        /// A textured BasicEffect created in LoadContent; it is null until then.
        /// </summary>
        public BasicEffect      ModelEffect             { get; private set; }
        
        protected   PixGame pixGame;
        private     bool    fullscreen;
        /// <summary>
        /// Applied before the screen scale in every sprite batch; identity means no camera offset.
        /// </summary>
        private     Matrix  cameraTransform = Matrix.Identity;

        public      bool                RequireSignIn   { get; set; }
        /// <summary>
        /// The constructor sets this to 180, and ScreenPPI reports it unchanged.
        /// </summary>
        public      int                 DefaultPPI      { get; set; }
        public      bool                UseGamerServices
        {
            get { return useGamerServices; }
            set { useGamerServices = value; }
        }
        public      int                 ScreenHeight    { get { return screenHeight; } }
        public      int                 ScreenWidth     { get { return screenWidth; } }
        public      EMultiScreenMode    MultiScreenMode { get { return multiScreenMode; } }
        public      int                 ScreenPPI       { get { return DefaultPPI; } }

        public      GraphicsDeviceManager Graphics      { get { return graphics; } }
        public      SpriteBatch         SpriteBatch     { get { return spriteBatch; } }
        public      Matrix              CameraTransform
        {
            get { return cameraTransform; }
            set { cameraTransform = value; }
        }
        public      SamplerState        SamplerState
        {
            get { return samplerState; }
            set { samplerState = value; }
        }
        /// <summary>
        /// Reads and writes the static SoundEffect.MasterVolume, so it affects every sound effect
        /// in the process but not songs played through MediaPlayer.
        /// </summary>
        public      float               MasterVolume
        {
            get { return SoundEffect.MasterVolume; }
            set { SoundEffect.MasterVolume = value; }
        }
        /// <summary>
        /// When true, exceptions from the update and draw calls are caught and shown on screen
        /// instead of propagating out of the game loop.
        /// </summary>
        public      bool                CatchExceptions
        {
            get { return catchExceptions; }
            set { catchExceptions = value; }
        }

        private GraphicsDeviceManager graphics;       
        private GraphicsDevice graphicsDevice;

        private SpriteBatch spriteBatch;
        /// <summary>
        /// A uniform scale rebuilt from PixGame.ScreenScale by UpdateSpriteTransform.
        /// </summary>
        private Matrix spriteTransform;
        private float spriteScale;
        private int   screenHeight;
        private int   screenWidth;

        /// <summary>
        /// Every sprite batch shares this state: the scissor test is on so SetScissorRectangle
        /// clips sprites, and culling is off so no sprite is dropped because of its triangle
        /// winding.
        /// </summary>
        private RasterizerState scissorState;

        private bool    useGamerServices;
        private bool    pausedByGuide;
        private bool    catchExceptions;
        /// <summary>
        /// True between BeginDrawImages and EndDrawImages; Draw reads it to close a batch left open
        /// by an exception.
        /// </summary>
        private bool    drawingImages;
        private float   secondsPerFrame = 1.0f / 60.0f;
        private bool    forceTrialMode;
        private VertexBuffer quadVertexBuffer;
        private IndexBuffer quadIndexBuffer;
        /// <summary>
        /// Once set, it is never cleared, so the game stays on the error screen for the rest of the
        /// run.
        /// </summary>
        private Exception caughtException;
        /// <summary>
        /// Point sampling with clamped addressing keeps scaled pixels sharp; BeginDrawImages(bool)
        /// uses it.
        /// </summary>
        private SamplerState samplerState = SamplerState.PointClamp;

        private StringBuilder exceptionText;

        private EMultiScreenMode multiScreenMode;

        /// <summary>
        /// RequestResize fills these fields, and the next Update applies them.
        /// </summary>
        private bool requestResize;
        private int  requestResizeWidth;
        private int  requestResizeHeight;

        /// <summary>
        /// The viewport size seen by the previous Draw. It is zero before the first frame, so the
        /// resize check is skipped once.
        /// </summary>
        private int lastScreenWidth;
        private int lastScreenHeight;

        /// <summary>
        /// A width of 0 makes the constructor adopt the current display mode's size, in fullscreen.
        /// </summary>
        public XNAGame() : this(0, 0, true)
        {
        }

        public XNAGame(int screenWidth, int screenHeight, bool fullscreen)
        {
            this.screenWidth    = screenWidth;
            this.screenHeight   = screenHeight;
            this.fullscreen     = fullscreen;

            graphics = new GraphicsDeviceManager(this);
            graphics.IsFullScreen = fullscreen;
            DefaultPPI = 180;
            // Only the width is tested, so a zero width adopts the display mode's width and height
            // whatever height was passed.
            if (screenWidth == 0)
            {
                graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
                graphics.ApplyChanges();
                this.screenWidth = graphics.PreferredBackBufferWidth;
                this.screenHeight = graphics.PreferredBackBufferHeight;
            }
            else
            {
                graphics.PreferredBackBufferWidth   = screenWidth;
                graphics.PreferredBackBufferHeight  = screenHeight;
            }
            RequireSignIn = true;

            graphics.SynchronizeWithVerticalRetrace = true;
            Content.RootDirectory = @"Content";
            ActiveContentManager  = Content;
            // With a variable time step, Update and Draw run once per presented frame, paced by
            // vertical sync, and UpdateActual passes the real elapsed time.
            IsFixedTimeStep       = false;

            scissorState = new RasterizerState
            {
                ScissorTestEnable = true,
                CullMode = CullMode.None,
            };
        }

        /// <summary>
        /// Order matters: the host link is set and the sprite transform built before Run, because
        /// Run calls Initialize and LoadContent, which both use pixGame.
        /// </summary>
        public void StartGame(PixGame game)
        {
            pixGame = game;
            pixGame.SetGameHost(this);
            UpdateSpriteTransform();
            Run();
        }

        /// <summary>
        /// The real viewport can differ from the requested back buffer, so its size is copied and
        /// PixGame is told before its own Initialize runs.
        /// </summary>
        protected override void Initialize()
        {
            graphicsDevice  = graphics.GraphicsDevice;
            spriteBatch     = new SpriteBatch(graphicsDevice);
            // The SpriteBatch and 2D context are created here because both need the graphics
            // device.
            GraphicsContext2D = new MonoGame2DGraphicsContext(spriteBatch);

            if (graphicsDevice.Viewport.Bounds.Width != screenWidth || graphicsDevice.Viewport.Bounds.Height != screenHeight)
            {
                screenWidth  = graphicsDevice.Viewport.Bounds.Width;
                screenHeight = graphicsDevice.Viewport.Bounds.Height;
                pixGame.ResizeScreen(screenWidth, screenHeight, false);
            }
            pixGame.Initialize();

            GraphicsDevice.DeviceLost += GraphicsDevice_DeviceLost;

            // base.Initialize initializes the components and then calls LoadContent, so
            // PixGame.Initialize runs before PixGame.LoadContent.
            base.Initialize();
        }

        /// <summary>
        /// Logs the loss through PixGame.Debug and does nothing else.
        /// </summary>
        void GraphicsDevice_DeviceLost(object sender, System.EventArgs e)
        {
            PixGame.Debug("**** Graphics Device Lost!");
        }

        public Pix2DGraphicsContext GraphicsContext2D { get; private set; }

        protected override void LoadContent()
        {
            base.LoadContent();

            ModelEffect                 = new BasicEffect(base.GraphicsDevice);
            ModelEffect.TextureEnabled  = true;
            // Four vertices and six indices make one quad as two triangles sharing vertices 0 and
            // 2: (0,1,2) and (0,2,3). DrawQuad refills the vertex buffer on each call, while the
            // indices never change.
            quadVertexBuffer            = new VertexBuffer(graphicsDevice, typeof(VertexPositionColorTexture), 4, BufferUsage.WriteOnly);
            quadIndexBuffer             = new IndexBuffer(graphicsDevice, IndexElementSize.SixteenBits, 6, BufferUsage.WriteOnly);
            ushort[] indexes = new ushort[] { 0, 1, 2, 0, 2, 3 };
            quadIndexBuffer.SetData<ushort>(indexes);

            // Engine content loads last, after the quad buffers and ModelEffect exist.
            pixGame.LoadContent();
        }

        public void AddComponent(GameComponent component)
        {
            Components.Add(component);
        }

        /// <summary>
        /// Only records the size. The back buffer changes at the start of the next Update, so this
        /// can be called at any point in the frame.
        /// </summary>
        public void RequestResize(int newWidth, int newHeight)
        {
            requestResize       = true;
            requestResizeWidth  = newWidth;
            requestResizeHeight = newHeight;
        }

        /// <summary>
        /// Changes the logical screen size and rebuilds the sprite transform; the back buffer is
        /// left as it is.
        /// </summary>
        public void ResizeScreen(int newWidth, int newHeight)
        {
            screenWidth  = newWidth;
            screenHeight = newHeight;

            UpdateSpriteTransform();
        }

        public void SetMultiScreenMode(EMultiScreenMode mode)
        {
            multiScreenMode = mode;
        }

        /// <summary>
        /// For example, a ScreenScale of 2 gives a transform that doubles x and y, so a sprite at
        /// (10,5) lands at pixel (20,10). Z stays 1, so depth values pass through.
        /// </summary>
        public void UpdateSpriteTransform()
        {
            spriteScale     = PixGame.ScreenScale;
            spriteTransform = Matrix.CreateScale(spriteScale, spriteScale, 1);
        }



#region Helper Methods

        internal void UpdateSignedInGamer(PlayerIndex playerIndex)
        {
            pixGame.UserSignedIn();
        }

        /// <summary>
        /// Opens the store page of the app whose ID is AppStore.UpsellAppID.
        /// </summary>
        public void PurchaseGame()
        {
            ShowGamePage(AppStore.UpsellAppID);
        }

        public void RequireSignedInGamer()
        {
            if (!HaveSignedInGamer)
            {
            }
        }

        public bool HaveSignedInGamer { get { return true; } }

        public bool IsTrialMode { get; set; }

#endregion Helper Methods



#region Multi-Platform Methods

        public void Suspend()
        {
        }

        /// <summary>
        /// Blocks until the browser request completes. Any exception from it is caught and dropped,
        /// so callers get no result.
        /// </summary>
        public void OpenURL(string url)
        {
            try
            {
                Browser.OpenAsync(url).Wait();
            } catch
            {
            }
        }

        public void RateGame()
        {
            ShowGamePage(AppStore.AppID, true);
        }

        public void ShowGamePage()
        {
            ShowGamePage(AppStore.AppID);
        }

        public void ShowGamePage(string appID)
        {
            ShowGamePage(appID, false);
        }

        /// <summary>
        /// Builds a store link for AppStore.StoreType from the app ID; store types without a case
        /// here open nothing.
        /// </summary>
        public void ShowGamePage(string appID, bool showRateGame)
        {
            switch (AppStore.StoreType)
            {
                case EAppStore.GooglePlay:
                    OpenURL("market://details?id=" + appID);
                    break;
                case EAppStore.Amazon:
                case EAppStore.AmazonBox:
                    OpenURL("amzn://apps/android?p=" + appID);
                    break;
                case EAppStore.IOS:
                    OpenURL("itms-apps://itunes.apple.com/app/id" + appID);
                    break;
                case EAppStore.Mac:
                    OpenURL("macappstore://itunes.apple.com/app/id" + appID);
                    break;
                case EAppStore.Itch:
                    OpenURL("https://brarafensoftware.itch.io/" + appID);
                    break;
            }
        }

        /// <summary>
        /// Stores without a link here fall back to the game's own website through
        /// PixGame.ShowWebsite.
        /// </summary>
        public void ShowCompanyInStore()
        {
            switch (AppStore.StoreType)
            {
                case EAppStore.GooglePlay:
                    OpenURL("market://search?q=pub:Brarafen+Software");
                    break;
                case EAppStore.Amazon:
                case EAppStore.AmazonBox:
                    OpenURL("amzn://apps/android?p=" + AppStore.AppID + "&showAll=1");
                    break;
                case EAppStore.IOS:
                    OpenURL("https://itunes.apple.com/us/developer/garnono-drabevia/id1544149112");
                    break;
                case EAppStore.Mac:
                    OpenURL("http://appstore.com/mac/brarafensoftware");
                    break;
                case EAppStore.Itch:
                    OpenURL("https://brarafensoftware.itch.io");
                    break;
                case EAppStore.Xbox:
                case EAppStore.WindowsStore:
                    OpenURL("ms-windows-store://search/?query=Brarafen Software");
                    break;
                default:
                    pixGame.ShowWebsite();
                    break;
            }
        }

        /// <summary>
        /// Shows the platform text prompt without blocking. The callback receives the entered text
        /// and userData from a task continuation, which may run outside the game loop's thread.
        /// </summary>
        public void GetKeyboardInput(string title, string description, string defaultText, KeyboardInputCallback callback, object userData)
        {
            Microsoft.Xna.Framework.Input.KeyboardInput.Show(title, description, defaultText, false).ContinueWith(t => callback.Invoke(t.Result, userData));
        }

#endregion Multi-PlatformMethods



#region Internal Game Methods

        /// <summary>
        /// Base handling runs first, and then PixGame gets its exit notice.
        /// </summary>
        protected override void OnExiting(Object sender, EventArgs args)
        {
            base.OnExiting(sender, args);

            pixGame.Exiting();
        }

        protected override void Update(GameTime gameTime)
        {
            // The resize is applied here, before components update, so the whole frame sees the
            // new back buffer.
            if (requestResize)
            {
                Graphics.PreferredBackBufferWidth   = requestResizeWidth;
                Graphics.PreferredBackBufferHeight  = requestResizeHeight;
                Graphics.ApplyChanges();
                requestResize = false;
            }

            // Component updates still run after a failure, though the error screen clears the
            // component list on its first draw.
            base.Update(gameTime);

            // After a caught exception, the game logic no longer runs, and Draw keeps showing the
            // error text.
            if (caughtException != null)
            {
                return;
            }

            if (catchExceptions)
            {
                try
                {
                    UpdateActual(gameTime);
                }

                catch (Exception e)
                {
                    // The exception is kept with its full text (type, message and stack) for the
                    // error screen.
                    caughtException = e;
                    exceptionText   = new StringBuilder(e.ToString());
                }
            }
            else
            {
                UpdateActual(gameTime);
            }
        }

        private void UpdateActual(GameTime gameTime)
        {
            // The time step is variable, so a 20 ms frame passes 0.02 seconds rather than a fixed
            // 1/60.
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            pixGame.UpdateInternal(deltaTime);

        }

        protected override void Draw(GameTime gameTime)
        {
            // Detects viewport size changes by comparing the viewport with the previous frame's;
            // the first frame only records the size.
            if (lastScreenWidth != 0)
            {
                if (GraphicsDevice.Viewport.Width != lastScreenWidth || GraphicsDevice.Viewport.Height != lastScreenHeight)
                {
                    pixGame.ResizeScreen(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height, false);
                }
            }
            lastScreenWidth = GraphicsDevice.Viewport.Width;
            lastScreenHeight = GraphicsDevice.Viewport.Height;
            // Depth, rasterizer and blend state are reset every frame, so settings left by the
            // previous frame's batches or quads do not carry over.
            GraphicsDevice.DepthStencilState    = DepthStencilState.Default;
            GraphicsDevice.RasterizerState      = RasterizerState.CullCounterClockwise;
            GraphicsDevice.BlendState           = BlendState.Opaque;

            if (caughtException != null)
            {
                // Components are removed so that only the error text is drawn from now on.
                Components.Clear();
                ClearScreen(PixColor.Blue);
                BeginDrawImages(false);

                // The text starts at 10% of the screen size, for example (80,60) on an 800 by 600
                // screen, in white over the blue clear.
                pixGame.UIGraphicsContext.DrawText(exceptionText, pixGame.DefaultFont, screenWidth * 0.1f, screenHeight * 0.1f, 0.0f, PixColor.White, 1.0f);
                EndDrawImages();
            }
            else if (catchExceptions)
            {
                try
                {
                    pixGame.Draw();
                }

                catch (Exception e)
                {
                    caughtException = e;
                    exceptionText   = new StringBuilder(e.ToString());

                    // A throw between Begin and End leaves the batch open, and the error screen
                    // could not begin its own.
                    if (drawingImages)
                    {
                        EndDrawImages();
                    }
                }
            }
            else
            {
                pixGame.Draw();
            }
            // base.Draw then draws the game components over the engine's own output.
            base.Draw(gameTime);
        }
#endregion Internal Game Methods



        #region Media Support

        /// <summary>
        /// Opens the file through TitleContainer relative to the active manager's RootDirectory,
        /// without appending .xnb, which suits raw files kept next to the compiled content.
        /// </summary>
        public Stream OpenContentStream(string contentPath)
        {
            return TitleContainer.OpenStream(Path.Combine(ActiveContentManager.RootDirectory, contentPath));
        }

        public PixImage LoadImage(string name, string imagePath)
        {
            // Loads through ActiveContentManager, which caches by asset path, so repeated loads of
            // one path share a texture.
            return new PixImage(ActiveContentManager.Load<Texture2D>(imagePath));
        }

        public PixSound LoadSound(string name, string soundPath)
        {
            return new PixSound(name, ActiveContentManager.Load<SoundEffect>(soundPath));
        }

        public PixMusic LoadMusic(string name, string musicPath)
        {
            return new PixMusic(name, ActiveContentManager.Load<Song>(musicPath));
        }

        public PixFont LoadFont(string name, string fontPath)
        {
            // A font is the PixImage loaded from fontPath, wrapped as a PixFont; the name is
            // passed through to LoadImage.
            return new PixFont(LoadImage(name, fontPath));
        }

        public void ClearScreen(PixColor color)
        {
            graphicsDevice.Clear(color.ToNativeColor());
        }

        public void ClearDepth()
        {
            // Clears only the depth buffer, to 1 (farthest), leaving color and stencil untouched;
            // the color argument has no effect with this option.
            graphicsDevice.Clear(ClearOptions.DepthBuffer, Color.White, 1, 0);
        }

        public void SetScissorRectangle(Rectangle scissor)
        {
            // Converts from logical pixels to back-buffer pixels with ScreenScale, truncating: a
            // scale of 1.5 turns (3,10,5,5) into (4,15,7,7).
            GraphicsDevice.ScissorRectangle = new Rectangle((int)(scissor.X * PixGame.ScreenScale), (int)(scissor.Y * PixGame.ScreenScale), (int)(scissor.Width * PixGame.ScreenScale), (int)(scissor.Height * PixGame.ScreenScale));
        }

        public void ClearScissorRectangle()
        {
            // Resets clipping to a ScreenWidth by ScreenHeight rectangle at the origin.
            GraphicsDevice.ScissorRectangle = new Rectangle(0, 0, ScreenWidth, ScreenHeight);
        }

#endregion Media Support



#region SpriteBatch Handling

        /// <summary>
        /// Begin defining a set of objects to draw.
        /// </summary>
        public void BeginDrawImages(bool depthEnabled)
        {
            // SuppressDepthSort overrides the caller and forces the deferred path.
            if (PixGame.Instance.SuppressDepthSort)
            {
                depthEnabled = false;
            }

            // With depth on, BackToFront sorts by each draw's depth value and draws larger depths
            // first. With depth off, sprites draw in call order with no depth test.
            if (depthEnabled)
            {
                // cameraTransform * spriteTransform applies the camera first and then the screen
                // scale: with a translation of (10,0) and a scale of 2, point (5,5) becomes (15,5)
                // and then (30,10).
                spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, samplerState, DepthStencilState.Default, scissorState, null, cameraTransform * spriteTransform);
            }
            else
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, samplerState, DepthStencilState.None, scissorState, null, cameraTransform * spriteTransform);
            }
            drawingImages = true;
        }

        /// <summary>
        /// The caller picks the sort, blend, sampler and depth state. SuppressDepthSort and the
        /// SamplerState property are not applied here, but the shared scissor state and transform
        /// are.
        /// </summary>
        public void BeginDrawImages(SpriteSortMode spriteSortMode, BlendState blendState, SamplerState samplerState, DepthStencilState depthStencilState)
        {
            spriteBatch.Begin(spriteSortMode, blendState, samplerState, depthStencilState, scissorState, null, cameraTransform * spriteTransform);
            drawingImages = true;
        }

        public void DrawImage(PixImage image, float x, float y, float depth, PixColor color)
        {
            // The source rectangle is the image's region inside its texture, so several images can
            // share one texture. A zero origin puts (x,y) at the region's top-left corner.
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), 0F, Vector2.Zero, 1.0f, SpriteEffects.None, depth);
        }

        public void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), 0F, Vector2.Zero, scale, SpriteEffects.None, depth);
        }

        public void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float scale, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), 0F, Vector2.Zero, scale, spriteEffects, depth);
        }

        public void DrawImage(PixImage image, float x, float y, float depth, PixColor color, float rotation, Vector2 origin, float scale)
        {
            // SpriteBatch receives PiOver2 minus the given angle, so an angle of 0 draws the
            // sprite a quarter turn clockwise and an angle of PiOver2 draws it unturned.
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), MathHelper.PiOver2 - rotation, origin, scale, SpriteEffects.None, depth);
        }

        public void DrawImage(PixImage image, float depth, ref Rectangle destRect, PixColor color)
        {
            // Stretches the whole image region to fill destRect.
            spriteBatch.Draw(image.Texture, destRect, new Rectangle(image.XOffset, image.YOffset, image.Width, image.Height), color.ToNativeColor(), 0F, Vector2.Zero, SpriteEffects.None, depth);
        }

        public void DrawImage(PixImage image, float depth, ref Rectangle srcRect, ref Rectangle destRect, PixColor color)
        {
            // srcRect is relative to the image's region: with an offset of (64,32), srcRect
            // (8,0,16,16) reads texture area (72,32,16,16).
            spriteBatch.Draw(image.Texture, destRect, new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0F, Vector2.Zero, SpriteEffects.None, depth);
        }

        public void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0F, Vector2.Zero, 1.0f, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Returns a remainder that is never negative for a positive m: mod(-1,4) is (-1+4)%4,
        /// which is 3.
        /// </summary>
        private int mod(int x, int m)
        {
            return (x % m + m) % m;
        }

        public void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0F, Vector2.Zero, scale, SpriteEffects.None, depth);
        }

        public void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float scale, SpriteEffects spriteEffects)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), 0F, Vector2.Zero, scale, spriteEffects, depth);
        }

        public void DrawImage(PixImage image, float x, float y, float depth, ref Rectangle srcRect, PixColor color, float rotation, Vector2 origin, float scale)
        {
            spriteBatch.Draw(image.Texture, new Vector2(x, y), new Rectangle(srcRect.X + image.XOffset, srcRect.Y + image.YOffset, srcRect.Width, srcRect.Height), color.ToNativeColor(), MathHelper.PiOver2 - rotation, origin, scale, SpriteEffects.None, depth);
        }

        /// <summary>
        /// The flag is cleared before End, so it is false even if End throws.
        /// </summary>
        public void EndDrawImages()
        {
            drawingImages = false;
            spriteBatch.End();
        }

        /// <summary>
        /// Expects four vertices in the fixed index order (0,1,2) and (0,2,3), drawn as two
        /// triangles with the shader state the caller has already applied.
        /// </summary>
        public void DrawQuad(PixImage image, VertexPositionColorTexture[] vertices)
        {
            quadVertexBuffer.SetData<VertexPositionColorTexture>(vertices);
            graphicsDevice.SetVertexBuffer(quadVertexBuffer);
            graphicsDevice.Indices = quadIndexBuffer;
            GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
            // Unbinding the buffer keeps it free for the next call's SetData.
            GraphicsDevice.SetVertexBuffer(null);
        }

#endregion SpriteBatch Handling
    }
}
