/*
 * PixGame is the abstract root of the engine. The static Instance points to it, and it owns the
 * screen size and scale, the named resource tables (images, sprite animations, sounds, music,
 * fonts), a stack of game states, a stack of scenes and the background-music fades. The host is
 * wired in with SetGameHost, then runs Initialize and LoadContent, then calls UpdateInternal every
 * frame. UpdateInternal clamps the time step and hands it to Update, which updates storage,
 * delayed actions, input, UIs, state transitions, the current state and the music fade, in that
 * order. Every loader calls UpdateLoading so a "Loading" indicator keeps redrawing until the first
 * frame update. Save files go through StorageManager as XML.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace PixelEngine
{
	public abstract class PixGame
	{
		/// <summary>
		/// Runs before any instance exists. A ScreenScale of 1 means one game unit per screen pixel
		/// until a SetScreenScale overload changes it.
		/// </summary>
		static PixGame()
		{
			ScreenScale = 1.0f;
			WebsiteURL = "http://studio.example";
			Random = new PixRandom();
		}

		/// <summary>
		/// Set by the constructor, so the most recently constructed game wins. All the static
		/// members below are shared by whichever instance is current.
		/// </summary>
		public static PixGame Instance { get; private set; }

		public static int PixelScale { get; set; }
		public static PixRandom Random;
		public static Action<string> DebugAction { get; set; }
    /// <summary>
    /// Created in Initialize. RumbleEnabled, ResumeGame, SetGameState and Update all dereference
    /// it, so they can only be used after Initialize.
    /// </summary>
    public static PixInputManager InputManager;
		public static bool SupportsTouch;
	  public static bool UseDirectionalInputInDialogs;
	  public static bool IsTouchOnly;

		public string DefaultImagePath { get; set; }
		public string DefaultSoundPath { get; set; }
		public string DefaultMusicPath { get; set; }
		public string DefaultFontPath { get; set; }
		public bool RequireReadableImages { get; set; }
		/// <summary>
		/// Upper bound on the step UpdateInternal passes to Update. With the default 0.1, a 0.5
		/// second stall advances the game by only 0.1 seconds.
		/// </summary>
		public float MaxSecondsElapsed { get; set; }
    public static float ScreenScale { get; set; }
	  public static string WebsiteURL { get; set; }
	  public IStorageManager StorageManager { get; set; }
    public bool SuppressDepthSort { get; set; }

		public XNAGame GameHost
		{
			get { return gameHost; }
		}

		public bool IsTrialMode
		{
			get { return gameHost.IsTrialMode; }
		}

		public float MsPerFrame
		{
			get { return msPerFrame; }
			set { msPerFrame = value; }
		}

		public int ScreenWidth
		{
			get { return screenWidth; }
		}

		public int ScreenHeight
		{
			get { return screenHeight; }
		}

    public int ScreenPPI
    {
      // The host density is divided by the game scale, so a 320 PPI screen at scale 2 reports 160
      // per game-unit inch.
      get { return (int)(gameHost.ScreenPPI / ScreenScale); }
    }

		public PixUI UserInterface
		{
			get { return userInterface; }
		}

		public PixUI SecondaryUI { get; set; }

		public PixFont DefaultFont
		{
			get { return defaultFont; }
			set { defaultFont = value; }
		}

		public bool ShowContentLoadingIndicator { get; set; }

		public Rectangle TitleSafeArea
		{
			get { return gameHost.Graphics.GraphicsDevice.Viewport.TitleSafeArea; }
		}

		public PixColor BackgroundColor
		{
			get { return backgroundColor; }
			set { backgroundColor = value; }
		}

		public PixImage SingleWhitePixelImage
		{
			get { return singleWhitePixelImage; }
			set { singleWhitePixelImage = value; }
		}

    public float SecondsElapsed
    {
      get { return secondsElapsed; }
    }

    public double TotalSecondsElapsed
    {
      get { return totalSecondsElapsed; }
    }

		public bool Paused
		{
			get { return paused; }
		}

		public virtual bool RumbleEnabled
		{
			get { return InputManager.RumbleEnabled; }
			set { InputManager.RumbleEnabled = value; }
		}

   public virtual float MasterVolume
   {
     get { return gameHost.MasterVolume; }
     set { gameHost.MasterVolume = value; }
   }

    public bool BackgroundMusicIsPlaying
    {
			get { return MediaPlayer.State == MediaState.Playing; }
		}

		/// <summary>
		/// The new volume is applied at once, multiplied by the current fade factor, so a change
		/// made mid-fade keeps the fade's proportion.
		/// </summary>
		public virtual float MusicVolume
		{
			get { return musicVolume; }
			set
			{
				musicVolume = value;
				UpdateBackgroundMusicVolume();
			}
		}

		public bool MusicOverrideEnabled
		{
			get { return musicOverrideEnabled; }
			set
			{
				musicOverrideEnabled = value;
			}
		}

		public bool MusicEnabled
		{
			get { return musicEnabled; }
			set { musicEnabled = value; }
		}

		public string CurrentGameStateName
		{
			get { return currentGameStateName; }
		}

	  public PixGameState CurrentGameState
	  {
		  get { return currentGameState; }
	  }

		public PixScene Scene
		{
			get { return this.scene; }
		}

	  public virtual Pix2DGraphicsContext UIGraphicsContext { get; set; }

    public virtual PixScene2D UIScene { get; protected set; }    

		/// <summary>
		/// Resources are keyed by name. Adding under an existing name replaces the entry without
		/// warning.
		/// </summary>
		protected Dictionary<string, PixImage> images = new Dictionary<string, PixImage>();
		protected Dictionary<string, List<PixAnimationSequence>> animations = new Dictionary<string, List<PixAnimationSequence>>();
		protected Dictionary<string, List<PixAnimationCoordinateSet>> coordinateSets = new Dictionary<string, List<PixAnimationCoordinateSet>>();
		protected Dictionary<string, PixSound> sounds = new Dictionary<string, PixSound>();
	  protected Dictionary<string, PixMusic> music = new Dictionary<string, PixMusic>();
		protected Dictionary<string, PixFont> fonts = new Dictionary<string, PixFont>();
		protected PixColor backgroundColor = PixColor.Black;		
		protected Dictionary<string, PixGameState> gameStates = new Dictionary<string, PixGameState>();		
		/// <summary>
		/// Holds state names, not state objects. PopGameState looks each name up again in
		/// gameStates, so a state must stay registered while it sits on the stack.
		/// </summary>
		protected Stack<string> gameStateStack = new Stack<string>();
		protected Stack<PixScene> sceneStack = new Stack<PixScene>();
		protected XNAGame gameHost;
		protected PixFont defaultFont;
		protected float secondsElapsed;
		protected double totalSecondsElapsed;
    protected bool paused;
		protected PixImage singleWhitePixelImage;
		protected PixUI userInterface;
	  protected PixGameState currentGameState;
		/// <summary>
		/// The state that is leaving under a timed transition. Update keeps calling its
		/// UpdateTransitionInternal until that returns false, then stops it. Only one leaving state
		/// is kept at a time.
		/// </summary>
		protected PixGameState transitionGameState;
		protected string currentGameStateName;
		protected PixScene scene;
	  protected float msPerFrame;
	  /// <summary>
	  /// Fade multiplier from 0 to 1, applied to musicVolume while a fade runs.
	  /// </summary>
	  private float musicFade = 1;
	  protected float musicVolume = 0.7f;
		/// <summary>
		/// Name of the requested track. It survives StopBackgroundMusic(false), so RegainedControl
		/// or a finished fade-out can start it.
		/// </summary>
		private string musicToPlay;
		private float musicFadeInSeconds;
		private float musicFadeOutSeconds;
		/// <summary>
		/// Seconds since the current fade-out or fade-in began.
		/// </summary>
		private float musicSeconds;
		protected bool musicOverrideEnabled = false;		
		protected bool musicEnabled = true;
		protected int screenWidth;
		protected int screenHeight;
		/// <summary>
		/// Parameters for the search mode of SetScreenScale. A non-zero scaleFactor makes
		/// ResizeScreen repeat that search.
		/// </summary>
		private int minScaleWidth;
		private int maxScaleWidth;
		private int minScaleHeight;
		private int maxScaleHeight;
		private float scaleFactor = 0;
		/// <summary>
		/// Area kept by FitScreenScale. A non-zero fitHeight makes ResizeScreen fit this area
		/// again.
		/// </summary>
		private float fitWidth;
		private float fitHeight;
		private bool wasTrialMode;
		/// <summary>
		/// True from StartLoading until the first UpdateInternal. UpdateLoading draws only while it
		/// is set.
		/// </summary>
		private bool loadingContent = false;
		/// <summary>
		/// Finished actions are collected in the second list and removed after the loop, because
		/// removing from a List&lt;T&gt; during foreach throws.
		/// </summary>
		List<FrameDelayedAction> frameDelayedActions = new List<FrameDelayedAction>();
		List<FrameDelayedAction> frameDelayedActionsToRemove = new List<FrameDelayedAction>();
		/// <summary>
		/// Cached position of the loading text. A loadX of 0 means it has not been measured yet.
		/// </summary>
		private float loadX;
		private float loadY;
		private StringBuilder loadingSB = new StringBuilder("Loading...");
		/// <summary>
		/// Starts at 3 to match the three dots already in the text. The drawn texts then cycle
		/// "Loading...", "Loading", "Loading.", "Loading..", "Loading..." and so on.
		/// </summary>
		private int numDots = 3;
		private Stopwatch loadTimer = new Stopwatch();

    /// <summary>
    /// Fonts keyed by integer scale, filled by both AddScaledFont overloads, so the second overload
    /// can reuse a font already built at a size.
    /// </summary>
    private Dictionary<int, PixFont> loadedFonts = new Dictionary<int, PixFont>();

    /// <summary>
    /// msPerFrame 16.666666 is 1000 / 60, a 60 frames-per-second budget. The chosen size is kept as
    /// the unscaled screen size until a scale overload divides it.
    /// </summary>
    public PixGame(int screenWidth, int screenHeight)
		{
			PixGame.Instance = this;

			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;
			DefaultFontPath = "Fonts";
			DefaultImagePath = "Textures";
			DefaultSoundPath = "Audio";
			DefaultMusicPath = "Music";
			RequireReadableImages = false;
			BackgroundColor = PixColor.Black;
      MaxSecondsElapsed = 0.1f;
      msPerFrame = 16.666666f;			
		}

		/// <summary>
		/// Sends the given debug message to the debug action or to the default location for debug output for the platform.
		/// </summary>
		public static void Debug(string debugString) {
			// Without a DebugAction, messages go to the Android log at debug priority under the
			// tag "PixelEngine".
			if(DebugAction != null) {
				DebugAction(debugString);
			} else {
				Android.Util.Log.WriteLine(Android.Util.LogPriority.Debug, "PixelEngine", debugString);
			}
		}

		/// <summary>
		/// Only records the scale. The game's screen size is left as it is.
		/// </summary>
		public void SetScreenScale(float scale) {
			SetScreenScale(scale, false);
		}

    /// <summary>
    /// Allows the game to treat the underlying screen as if it had different dimensions.
    /// </summary>
    /// <param name="scale">The scaling factor to use.</param>
    /// <param name="resizeScreen">True to also modify the screenWidth and screenHeight members of the game to the scaled values.</param>
    public void SetScreenScale(float scale, bool resizeScreen) {
			// Example: a 1920 by 1080 screen at scale 2 with resizeScreen becomes 960 by 540 game
			// units. The division uses the current size, so calling twice with resizeScreen
			// divides again. ResizeScreen avoids this by restoring the raw size first.
			ScreenScale = scale;
			// A zero scaleFactor and fitHeight tell ResizeScreen to reapply this fixed scale and
			// not the min/max search or the fitted area.
			scaleFactor = 0;
			fitHeight = 0;
      if(resizeScreen) {
				screenWidth = (int)(screenWidth / scale);
				screenHeight = (int)(screenHeight / scale);
			}
		}

		/// <summary>
		/// Starts at scale 1 and raises the scale by scaleFactor until the scaled size is within
		/// both maximums. It steps back one step if a minimum would be broken. Zero disables a
		/// bound. Example: 1920 by 1080, minHeight 400, maxHeight 600, factor 0.5. Scale 1 gives
		/// 1080, scale 1.5 gives 720, scale 2 gives 540, which fits, so the game gets 960 by 540.
		/// </summary>
		public void SetScreenScale(int minHeight, int maxHeight, int minWidth, int maxWidth, float scaleFactor) {
			minScaleHeight = minHeight;
			maxScaleHeight = maxHeight;
			minScaleWidth = minWidth;
			maxScaleWidth = maxWidth;
			this.scaleFactor = scaleFactor;

			float scale = 1.0f;
			int prevWidth = screenWidth;
			int prevHeight = screenHeight;
			float prevScale = 1.0f;
			int currentScreenWidth;
			int currentScreenHeight;
			while(true) {
				currentScreenWidth = (int)(screenWidth / scale);
				currentScreenHeight = (int)(screenHeight / scale);
				// On the first pass the "previous" values are scale 1 and the unscaled size, so a
				// screen already below a minimum stays unscaled.
				if((minHeight != 0 && currentScreenHeight < minHeight) || (minWidth != 0 && currentScreenWidth < minWidth)) {
					scale = prevScale;
          currentScreenWidth = prevWidth;
          currentScreenHeight = prevHeight;
          break;
        } else if((maxHeight == 0 || currentScreenHeight <= maxHeight) && (maxWidth == 0 || currentScreenWidth <= maxWidth)) {
          break;
        } else {
          prevWidth = currentScreenWidth;
          prevHeight = currentScreenHeight;
          prevScale = scale;
          scale = scale + scaleFactor;
        }
      }
      screenWidth = currentScreenWidth;
			screenHeight = currentScreenHeight;

      ScreenScale = scale;
		}

		/// <summary>
		/// Scales the screen so that at least screenWidth by screenHeight game units fit on it, plus
		/// padding units on every side (mobilePadding on a touch-only device), with extraHorizontalFraction
		/// more width. A zero dimension follows the other one: width 0, height 768 and a fraction of
		/// .25 keep at least 960 by 768 units on screen, and a wider screen shows more width.
		/// </summary>
		public void SetScreenScale(int screenWidth, int screenHeight, float padding, float mobilePadding, float extraHorizontalFraction) {
			// Padding counts once per side, hence the doubling. Example: 1024 by 768, padding 16,
			// fraction 0 on a 1920 by 1080 screen fits 1056 by 800. The scale is min(1.818, 1.35)
			// = 1.35, giving 1422 by 800 game units.
			float edges = 2 * (IsTouchOnly ? mobilePadding : padding);
			FitScreenScale((screenWidth != 0 ? screenWidth : screenHeight) * (1 + extraHorizontalFraction) + edges, (screenHeight != 0 ? screenHeight : screenWidth) + edges);
		}

		/// <summary>
		/// Takes the largest scale at which width by height game units fit on the unscaled screen, and
		/// keeps the area so that ResizeScreen fits it again.
		/// </summary>
		private void FitScreenScale(float width, float height) {
			// The scale comes from the unscaled size, so this must run while screenWidth and
			// screenHeight still hold raw pixels. The fit area is stored after the call because
			// SetScreenScale clears fitHeight.
			SetScreenScale(Math.Min(screenWidth / width, screenHeight / height), true);
			fitWidth = width;
			fitHeight = height;
		}

		/// <summary>
		/// Must be called before Initialize, whose MasterVolume setter and most members forward to
		/// the host.
		/// </summary>
		public void SetGameHost(XNAGame gameHost)
		{
			this.gameHost = gameHost;
		}

		/// <summary>
		/// Creates the shared InputManager, sets the host master volume to 0.7, then builds the
		/// storage manager through the overridable hook.
		/// </summary>
		public virtual void Initialize()
		{
      InputManager = new PixInputManager();
			MasterVolume = 0.7f;
			InitializeStorageManager();
		}

		/// <summary>
		/// The UI is sized from the current game size, so any screen scaling should be set before
		/// this runs. The single white pixel can tile so it can fill rectangles.
		/// </summary>
		public virtual void LoadContent()
		{			
			if (ShowContentLoadingIndicator) {
				StartLoading();
			}

			TouchButton.InitializeToggleGroups();

			userInterface = new PixUI(0, 0, this.screenWidth, this.screenHeight);

			singleWhitePixelImage = PixImageGen.CreateSinglePixelImage(PixColor.White);
			singleWhitePixelImage.CanTile = true;
		}

		public void StartLoading() {
			loadingContent = true;
			loadTimer.Start();			
		}

		/// <summary>
		/// Called by every Add loader and by DeserializeXml. It redraws the bottom-right loading
		/// text at most every half second, drawing through UIGraphicsContext and DefaultFont. It
		/// does nothing once UpdateInternal has cleared loadingContent.
		/// </summary>
		public void UpdateLoading() {
			if (ShowContentLoadingIndicator && loadingContent && DefaultFont != null) {
				if (loadX == 0) {
					float width;
					float height;
					DefaultFont.MeasureString(loadingSB, out width, out height);

					loadX = ScreenWidth - width;
					loadY = (screenHeight - height);
				}

				// ElapsedTicks divided by Stopwatch.Frequency converts ticks to seconds.
				float loadTime = ((float)loadTimer.ElapsedTicks / Stopwatch.Frequency);
				if (loadTime > 0.5f) {
					loadTimer.Reset();
					loadTimer.Start();
					gameHost.ClearScreen(PixColor.Black);
					gameHost.BeginDrawImages(false);
					UIGraphicsContext.DrawText(loadingSB, DefaultFont, loadX, loadY, 0, PixColor.White, 1.0f);
					gameHost.EndDrawImages();					
          
					++numDots;
					if (numDots > 3) {
						loadingSB.Clear();
						loadingSB.Append("Loading");
						numDots = 0;
					} else {
						loadingSB.Append('.');
					}
				}
			}
		}

		protected virtual void InitializeStorageManager() {
			StorageManager = new StorageManager();
		}

		/// <summary>
		/// Restores the raw size, then re-runs the scaling mode that was last chosen. The search
		/// mode wins over the fitted area, which wins over a fixed scale. Example: a fixed scale of
		/// 2 and a new 1280 by 720 window give 640 by 360. With gameSizeOnly only the sprite
		/// transform is updated and the host is not resized.
		/// </summary>
		public virtual void ResizeScreen(int newWidth, int newHeight, bool gameSizeOnly)
    {
      screenWidth = newWidth;
      screenHeight = newHeight;
			if (scaleFactor != 0) {
				SetScreenScale(minScaleHeight, maxScaleHeight, minScaleWidth, maxScaleWidth, scaleFactor);
			} else if (fitHeight != 0) {
				FitScreenScale(fitWidth, fitHeight);
			} else {
				SetScreenScale(ScreenScale, true);
			}

			if (this.UserInterface != null) {
        this.UserInterface.Width = this.ScreenWidth;
        this.UserInterface.Height = this.ScreenHeight;
        this.UserInterface.NeedLayoutUpdate = true;
      }

			if (gameSizeOnly) {
				GameHost.UpdateSpriteTransform();
			} else {
        GameHost.ResizeScreen(newWidth, newHeight);
			}			
		}

		public virtual void Run() {
      gameHost.Run();
    }

    public void PauseGame()
		{
			this.paused = true;
		}

		/// <summary>
		/// Clears pressed input so a press made while paused does not act on the first resumed
		/// frame.
		/// </summary>
		public void ResumeGame()
		{
			this.paused = false;
			PixGame.InputManager.ClearPressed();
		}

		/// <summary>
		/// Adds the object to the current scene.
		/// </summary>
		public void AddObject(PixObject obj)
		{
			// These forward to the current scene, which stays null until PushScene gives it a
			// value.
			scene.AddObject(obj);
		}

		public void RemoveObject(PixObject obj)
		{
			scene.RemoveObject(obj);
		}

		public void RemoveAllObjects()
		{
			scene.RemoveAllObjects();
		}

		public void RemoveAllObjectsExcept(PixObject keepObject)
		{ 
			scene.RemoveAllObjectsExcept(keepObject);
		}

		public OrderedList<PixObject> GetCollisionGroup(string name)
		{
			return scene.GetCollisionGroup(name);
		}

		public void RegisterForCollisions(Pix2DCollidableObject entity)
		{
			scene.RegisterForCollisions(entity);
		}

		public void UnregisterForCollisions(Pix2DCollidableObject entity)
		{
			scene.UnregisterForCollisions(entity);
		}

		/// <summary>
		/// Returns the object of the collision group closest to the given entity, if nearer than maxDistance.
		/// </summary>
		public Pix2DCollidableObject FindClosest(Pix2DCollidableObject entity, string collisionGroup, float maxDistance)
		{
			return scene.FindClosest(entity, collisionGroup, maxDistance);
		}

		public Pix2DCollidableObject FindClosest(float x, float y, string collisionGroup, float maxDistance) {
			return scene.FindClosest(x, y, collisionGroup, maxDistance);
		}

		/// <summary>
		/// The current scene, possibly null, is saved and PopScene restores it. PopScene on an
		/// empty stack throws InvalidOperationException.
		/// </summary>
		public void PushScene(PixScene newScene)
		{
			this.sceneStack.Push(scene);
			scene = newScene;
		}

		public void PopScene()
		{
      scene = sceneStack.Pop();
		}
		
		/// <summary>
		/// Stamps the name onto the state, since SetGameState and PushGameState record states by
		/// that name.
		/// </summary>
		public void AddGameState(string name, PixGameState gameState)
		{
			gameState.Name = name;
			gameStates[name] = gameState;
		}

		public PixGameState GetGameState(string name)
		{
			// An unknown name throws KeyNotFoundException.
			return gameStates[name];
		}

		public void SetGameState(string name)
		{
			SetGameState(name, true, true);
		}

		public void SetGameState(string name, bool stopPrevious, bool startNew)
		{
			SetGameState(gameStates[name], stopPrevious, startNew);
		}

		/// <summary>
		/// The new state's TransitionSeconds decides how the old state leaves. At zero the old
		/// state is stopped at once. Otherwise it becomes transitionGameState, and any earlier
		/// leaving state is stopped first. With stopPrevious false the old state is neither stopped
		/// nor transitioned, and Update no longer updates it.
		/// </summary>
		public void SetGameState(PixGameState state, bool stopPrevious, bool startNew)
		{
			PixGame.InputManager.ClearPressed();

			currentGameStateName = state.Name;
			if (stopPrevious && currentGameState != null)
			{
				if (state.TransitionSeconds == 0)
				{
					currentGameState.BeginTransition();
					currentGameState.Stop();
				}
				else
				{
					currentGameState.BeginTransition();
					if (transitionGameState != null)
					{
						transitionGameState.Stop();
					}
					transitionGameState = currentGameState;
				}
			}

			// Bring the new state to the top
			currentGameState = state;
			// Cleared so a state restored from the stack is treated as running again.
			currentGameState.Suspended = false;

			if (startNew)
			{
				currentGameState.Start();
			}
		}

		public void PushGameState(string name)
		{
			PushGameState(name, true);
		}

		public void PushGameState(string name, bool stopPrevious)
		{
			PushGameState(name, stopPrevious, null);
		}

		public void PushGameState(string name, bool stopPrevious, Action resumeAction)
		{
			PushGameState(GetGameState(name), stopPrevious, resumeAction);
		}

		public void PushGameState(PixGameState gameState)
		{
			PushGameState(gameState, true, null);
		}

		/// <summary>
		/// Suspended records whether the state below was kept alive. Example: Push("Pause", false)
		/// leaves the old state unstopped with Suspended true. PopGameState then switches back
		/// without calling Start, while the pause state is stopped or transitioned out.
		/// </summary>
		public void PushGameState(PixGameState gameState, bool stopPrevious, Action resumeAction)
		{
			if (currentGameState != null) {
				currentGameState.Suspended = !stopPrevious;
				currentGameState.ResumeAction = resumeAction;
				gameStateStack.Push(currentGameStateName);
			}

			SetGameState(gameState, stopPrevious, true);
		}

		public void PopGameState()
		{
			if (gameStateStack.Count > 0)
			{
				// The resume action runs before the switch, while the popped-from state is still
				// current. An empty stack makes the pop a no-op.
				PixGameState newState = gameStates[gameStateStack.Pop()];
				if (newState.ResumeAction != null) {
					newState.ResumeAction();
				}

				SetGameState(newState, true, !newState.Suspended);				
			}
		}

		/// <summary>
		/// Each pop is a full state switch, so every state on the way down is resumed and then left
		/// again.
		/// </summary>
		public void PopAllGameStates()
		{
			while (gameStateStack.Count > 0)
			{
				PopGameState();
			}
		}

		/// <summary>
		/// Returns an input stream for the given path in the temporary storage containing content read by the application.
		/// </summary>
		public Stream OpenContentStream(string path) {
			return gameHost.OpenContentStream(path);
		}

		public object DeserializeXml(string xmlPath, Type objectType)
		{
			UpdateLoading();

			object xmlObject = null;

			XmlSerializer xmlSerializer = new XmlSerializer(objectType);
			// The stream comes from the host's content storage and is disposed once
			// deserialization ends.
			using (var inputStream = gameHost.OpenContentStream(xmlPath)) {
				xmlObject = xmlSerializer.Deserialize(inputStream);
			}

			return xmlObject;
		}

		private byte[] StringToUTF8ByteArray(String pXmlString) {
			UTF8Encoding encoding = new UTF8Encoding();
			return encoding.GetBytes(pXmlString);
		}

		public string ReadText(string textPath) {
			using(var textReader = new StreamReader(gameHost.OpenContentStream(textPath))) {
				return textReader.ReadToEnd();
			}
		}

    public void LoadImageManifest(ImageManifest manifest) {
			LoadImageManifest(manifest, null);
		}

    /// <summary>
    /// The prefix applies to loose entries and sheet textures, but sprites are stored under their
    /// own names. Loose images take their used width and height. Each sheet sets
    /// RequireReadableImages before its load, and the last sheet's value remains afterwards.
    /// </summary>
    public void LoadImageManifest(ImageManifest manifest, string namePrefix) {
      if(manifest.Entries != null) {
        foreach(var entry in manifest.Entries) {
          var newImage = AddImage(namePrefix + entry.ImageName, Path.Combine(DefaultImagePath, entry.ImageName));
          newImage.Width = entry.UsedWidth;
          newImage.Height = entry.UsedHeight;
        }
      }

      if(manifest.SpriteSheets != null) {
        foreach(var spriteSheetManifest in manifest.SpriteSheets) {
          RequireReadableImages = spriteSheetManifest.RequireReadableImages;
          PixImage spriteSheetTexture = null;
					// Any load failure is replaced by one exception naming the sheet.
					try {												
						spriteSheetTexture = AddImage(namePrefix + spriteSheetManifest.SpriteSheetName, Path.Combine(DefaultImagePath, spriteSheetManifest.SpriteSheetName));
					} catch {
					}

					if (spriteSheetTexture == null) {
						throw new Exception("Unable to load spritesheet image: " + spriteSheetManifest.SpriteSheetName);
					}

          if(spriteSheetManifest.Sprites != null) {
            foreach(var spriteEntry in spriteSheetManifest.Sprites) {
              // The sprite reuses the sheet texture. The offsets and size select its rectangle
              // within it.
              var spriteImage = new PixImage(spriteSheetTexture);
              spriteImage.XOffset = spriteEntry.XOffset;
              spriteImage.YOffset = spriteEntry.YOffset;
              spriteImage.Width = spriteEntry.Width;
              spriteImage.Height = spriteEntry.Height;

              spriteImage.SpriteWidth = spriteEntry.SpriteWidth;
              spriteImage.SpriteHeight = spriteEntry.SpriteHeight;

              images[spriteEntry.ImageName] = spriteImage;

							if (spriteEntry.Animations != null && spriteEntry.Animations.Count > 0) {
								animations[spriteEntry.ImageName] = spriteEntry.Animations;
							}

							if (spriteEntry.CoordinateSets != null && spriteEntry.CoordinateSets.Count > 0) {
								coordinateSets[spriteEntry.ImageName] = spriteEntry.CoordinateSets;
							}
            }
          }          
        }

        // Fonts are built in a second pass, after all sheets have loaded. A font image is looked
        // up by name and may be a sprite from any sheet.
        foreach(var spriteSheetManifest in manifest.SpriteSheets) {
          if(spriteSheetManifest.Fonts != null) {
            foreach(var fontEntry in spriteSheetManifest.Fonts) {
              AddScaledFont(fontEntry);
            }
          }
        }        
      }
    }

    /// <summary>
    /// Loads an image from a file into an image resource.
    /// </summary>
    /// <param name="imageName">The name of the image resource in the engine.</param>
    /// <returns></returns>
    public PixImage AddImage(string imageName)
		{
			return AddImage(imageName, Path.Combine(DefaultImagePath, imageName));
		}

    /// <summary>
    /// Loads an image from a file into an image resource.
    /// </summary>
    /// <param name="imageName">The name of the image resource in the engine.</param>
    /// <param name="imagePath">The path to the image file in the Content\Images directory or equivalent (without the extension).</param>
    public PixImage AddImage(string imageName, string imagePath)
		{
			UpdateLoading();

			Debug("Loading Image: " + imageName);

			var newImage = gameHost.LoadImage(imageName, imagePath);
			images[imageName] = newImage;
			return newImage;
		}    

		public PixImage AddImage(string imageName, PixImage image)
		{
			UpdateLoading();

			images[imageName] = image;
			return image;
		}    

		/// <summary>
		/// Returns null for an unknown name, unlike GetSound, GetMusic and GetFont, which throw
		/// KeyNotFoundException.
		/// </summary>
		public PixImage GetImage(string imageName)
		{
			PixImage outImage;
			images.TryGetValue(imageName, out outImage);
			return outImage;
		}

		public List<PixAnimationSequence> GetAnimations(string imageName) {
			List<PixAnimationSequence> outAnimations = null;
			animations.TryGetValue(imageName, out outAnimations);
			return outAnimations;
		}

		public List<PixAnimationCoordinateSet> GetAnimationCoordinates(string imageName) {
			List<PixAnimationCoordinateSet> outCoordinateSets = null;
			coordinateSets.TryGetValue(imageName, out outCoordinateSets);
			return outCoordinateSets;
		}		

    public PixSound AddSound(string soundName) {
      return AddSound(soundName, Path.Combine(DefaultSoundPath, soundName));
    }    

    public PixSound AddSound(string soundName, string soundPath)
		{
			UpdateLoading();

			var newSound = gameHost.LoadSound(soundName, soundPath);
			sounds[soundName] = newSound;
			return newSound;
		}

    public PixSound AddSound(string soundName, string soundPath, int maxInstances)
    {     
      var newSound = AddSound(soundName, soundPath);
      newSound.MaxInstances = maxInstances;
      return newSound;
    }

    public PixSound DuplicateSound(string newSoundName, string existingSoundName)
    {     
      sounds[newSoundName] = GetSound(existingSoundName);
      return sounds[newSoundName];
    }

    public void FreeAllSounds()
    {      
    }

    public PixSound GetSound(string soundName)
		{
			return sounds[soundName];
		}

		public void PlaySound(string soundName)
		{
			// Unknown names are ignored. The volume overloads also skip playback when the volume
			// is 0 or less.
			if (sounds.ContainsKey(soundName))
				sounds[soundName].Play();
		}

		public void PlaySound(string soundName, float volume)
		{
			PlaySound(soundName, volume, 1.0f, 0.0f);
		}

		public void PlaySound(string soundName, float volume, float pitch, float pan)
		{
			if (volume > 0.0f && sounds.ContainsKey(soundName))
				sounds[soundName].Play(volume, pitch, pan);
		}

		public void PlaySound(string soundName, Vector3 position)
		{
			PlaySound(soundName, position, 1.0f, 1.0f);
		}

		public void PlaySound(string soundName, Vector3 position, float volume, float pitch)
		{
			if (volume > 0.0f && sounds.ContainsKey(soundName))
				sounds[soundName].Play(volume, pitch, position);
		}

		public PixSoundInstance StartSound(string soundName, bool loop)
		{
			return StartSound(soundName, loop, 1.0f, 1.0f, 0.0f);
		}

		public PixSoundInstance StartSound(string soundName, bool loop, float volume)
		{
			return StartSound(soundName, loop, volume, 1.0f, 0.0f);
		}

		public PixSoundInstance StartSound(string soundName, bool loop, float volume, float pitch, float pan)
		{
			return StartSound(GetSound(soundName), loop, volume, pitch, pan);
		}

		/// <summary>
		/// Returns the instance so the caller can stop or adjust it, which a looping sound needs.
		/// </summary>
		public PixSoundInstance StartSound(PixSound sound, bool loop, float volume, float pitch, float pan)
		{
			var instance = sound.CreateInstance();
			instance.SetVolume(volume);
			instance.SetPitch(pitch);
			instance.Play(loop);
			return instance;
		}

		public PixSoundInstance StartSound(string soundName, Vector3 position, bool loop)
		{
			return StartSound(soundName, loop);
		}

		public PixMusic AddMusic(string musicName)
		{
			return AddMusic(musicName, Path.Combine(DefaultMusicPath, musicName));
		}

    public PixMusic AddMusic(string musicName, string musicPath)
		{
			UpdateLoading();

			music[musicName] = gameHost.LoadMusic(musicName, musicPath);
			return music[musicName];
		}

		public PixMusic AddMusic(string musicName, PixMusic newMusic)
		{
			UpdateLoading();

			music[musicName] = newMusic;
			return music[musicName];
		}

    public PixMusic GetMusic(string musicName)
		{
      return music[musicName];
		}

		public bool PlayBackgroundMusic(string musicName)
		{
			return PlayBackgroundMusic(musicName, 0, 0);
		}

		/// <summary>
		/// Returns false when music is disabled, or when another app controls the media player and
		/// there is no override. In that second case the track is still recorded so RegainedControl
		/// can start it. Asking for the track already playing keeps it going. With a fade-out,
		/// Update fades the old track, then starts the new one.
		/// </summary>
		public bool PlayBackgroundMusic(string musicName, float fadeOutSeconds, float fadeInSeconds)
		{
			if (!musicEnabled) {
				return false;
			}

			if (BackgroundMusicIsPlaying && musicName == musicToPlay) {
				return true;
			}

			musicFadeOutSeconds = fadeOutSeconds;
			musicFadeInSeconds = fadeInSeconds;
			musicToPlay = musicName;

			if (!MediaPlayer.GameHasControl && !musicOverrideEnabled) {
				return false;			
			} else {
				if (!BackgroundMusicIsPlaying) {
					FadeMusicIn();
				} else {
					if (musicFadeOutSeconds == 0) {
						StopBackgroundMusic(false);
						FadeMusicIn();
					} else {
						musicSeconds = 0;
					}
				}
			}			

			return true;
		}

		/// <summary>
		/// The track is looked up by name, so it must have been added with AddMusic. With a fade-in
		/// it starts at volume 0 and Update raises it.
		/// </summary>
		private void FadeMusicIn() {
			if (string.IsNullOrEmpty(musicToPlay)) {
				return;
			}

			musicSeconds = 0;
			MediaPlayer.Play(music[musicToPlay].Music);

			if (musicFadeInSeconds == 0) {
				SetBackgroundMusicVolume(musicVolume);
				musicFade = 1;
			} else {
				musicFade = 0;
				SetBackgroundMusicVolume(0.0f);
			}
		}

		public void SetBackgroundMusicVolume(float volume)
    {
			MediaPlayer.Volume = volume;
		}

		public void StopBackgroundMusic() {
			StopBackgroundMusic(true);
		}

		/// <summary>
		/// Does nothing when music is not playing, and in that case musicToPlay is kept even when
		/// clearing is asked for.
		/// </summary>
		public void StopBackgroundMusic(bool clearMusicToPlay) {
			if (BackgroundMusicIsPlaying) {
				MediaPlayer.Stop();

				if (clearMusicToPlay) {
					musicToPlay = null;
				}
			}
		}

    public PixFont AddFont(string fontName) {
      return AddFont(fontName, Path.Combine(DefaultFontPath, fontName));
    }    

    public PixFont AddFont(string fontName, string fontPath)
		{
			UpdateLoading();

			var newFont = gameHost.LoadFont(fontName, fontPath);
			fonts[fontName] = newFont;
			return newFont;
		}    

		public PixFont AddFont(string fontName, PixImage fontImage) {
			return AddFont(fontName, fontImage, false);
		}

    public PixFont AddFont(string fontName, PixImage fontImage, bool isFixedWidth) {
      var newFont = isFixedWidth ? new PixFixedWidthFont(fontImage) : new PixFont(fontImage, false);
      fonts[fontName] = newFont;
      return newFont;
    }

		public PixFont AddFont(string fontName, PixFont font) {
			fonts[fontName] = font;
			return font;
		}

		public PixFont GetFont(string fontName)
		{
			return fonts[fontName];
		}

    /// <summary>
    /// Registers the font as Name-Scale, for example "Main-2". Fixed-width glyphs are laid out
    /// row-major. With 16 per row and 8 by 10 cells, glyph 17 is at row 1, column 1, so X is 8 and
    /// Y is 10. Negative spacing equal to the scale tightens the letters.
    /// </summary>
    public void AddScaledFont(ImageManifestFont fontEntry) {      
      var scaledFontName = fontEntry.Name + "-" + fontEntry.Scale;

      PixFont font;

      if(fontEntry.IsFixedWidth) {
        fontEntry.Glyphs = new PixFontGlyph[fontEntry.GlyphString.Length];
        int spriteRow = 0;
        int spriteCol = 0;
        for(int i = 0; i < fontEntry.GlyphString.Length; ++i) {
					if(spriteCol == fontEntry.GlyphsPerRow) {
						++spriteRow;
            spriteCol = 0;
          }

          fontEntry.Glyphs[i] = new PixFontGlyph() {
						Character = fontEntry.GlyphString[i],
            X = spriteCol * fontEntry.GlyphWidth,
            Y = spriteRow * fontEntry.GlyphHeight,
            Width = fontEntry.GlyphWidth,
            Height = fontEntry.GlyphHeight
          };
          ++spriteCol;
        }
      }

      font = new PixFont(GetImage(scaledFontName), fontEntry.Glyphs);
      font.Spacing = -fontEntry.Scale;
      font.LineSpacing = -fontEntry.Scale;
      font.EmptyLinePercent = 0.5f;
      AddFont(scaledFontName, font);

      loadedFonts[fontEntry.Scale] = font;
    }

    public int AddScaledFont(string name, string baseName, float sizeMultiplier) {
			// Example: PixelScale 3 and multiplier 1.5 give floor(4.5) = 4, so the image "base-4"
			// is used. The minimum size is 1. The cache is keyed by size alone, so a font already
			// loaded at that size is registered under name whatever baseName is given.
			int size = (int)(Math.Floor(PixelScale * sizeMultiplier));
			if(size == 0) {
				size = 1;
			}

			if(loadedFonts.ContainsKey(size)) {
				AddFont(name, loadedFonts[size]);
				return size;
			}

			string scaledFontName = baseName + "-" + size;
			PixImage fontImage = GetImage(scaledFontName);
			if(fontImage == null) {
        fontImage = AddImage(scaledFontName);
      }
			PixFont font = AddFont(name, fontImage);
      font.Spacing = -size;
      font.LineSpacing = -size;
      font.EmptyLinePercent = 0.5f;

      loadedFonts[size] = font;
      return size;
    }

    /// <summary>
    /// Adds an action to be called in the update pass after a given number of frames.
    /// </summary>
    public void AddFrameDelayedAction(FrameDelayedAction action)
    {
      // FrameDelay is decremented once per Update and the action runs when it reaches 0. A delay
      // of 0 runs on the next Update and a delay of 2 on the third.
      frameDelayedActions.Add(action);
    }

    /// <summary>
    /// Exits the game.
    /// </summary>
    public virtual void Exit()
		{
      gameHost.Exit();
    }		

    /// <summary>
    /// Called when the game is exiting.
    /// </summary>
    public virtual void Exiting()
    {
    }    

    public virtual void UserSigningIn()
    {
    }

    public virtual void UserSignedIn()
    {
    }

    public virtual void UserSigningOut()
    {
    }

    public virtual void UserSignedOut()
    {
    }

    public virtual void LostControl()
		{
			// Remembered so RegainedControl can tell when the trial turned into a purchase while
			// control was away.
			wasTrialMode = IsTrialMode;
		}

    public virtual void RegainedControl()
    {
      if (wasTrialMode && !IsTrialMode )
      {
        GamePurchased();
      }

      wasTrialMode = IsTrialMode;

			// The save-data system will mess with media state (just the way the Zune works for some reason),
			// so we make sure to stop playing music.  Other platforms will then resume.
			if (BackgroundMusicIsPlaying && !MediaPlayer.GameHasControl && !musicOverrideEnabled) {
				StopBackgroundMusic(false);
			}

			// Restarts the requested track when the game holds the media player again, for example
			// after the stop just above or after a PlayBackgroundMusic that returned false.
			if(!BackgroundMusicIsPlaying && musicToPlay != null) {
				if (MediaPlayer.GameHasControl || musicOverrideEnabled)
					FadeMusicIn();
			}
    }

    public void Suspend() {
      gameHost.Suspend();
    }

    /// <summary>
    /// Called when the game is purchased from trial mode.
    /// </summary>
    public virtual void GamePurchased()
    {
    }

    public virtual void PurchaseGame()
    {
      gameHost.PurchaseGame();
    }

		/// <summary>
		/// Opens the given URL.
		/// </summary>
		public void OpenUrl(string url)
    {
      gameHost.OpenURL(url);
    }

		/// <summary>
		/// Opens the App Store to the game's page where the user may leave a review.
		/// </summary>
		public void RateGame()
    {
			gameHost.RateGame();
		}

		/// <summary>
		/// Opens the game's website.  (Change website using PixGame.WebsiteURL).
		/// </summary>
    public void ShowWebsite() 
    {
      OpenUrl(PixGame.WebsiteURL);
    }

    public void ShowCompanyInStore()
    {
      gameHost.ShowCompanyInStore();
    }

    public void ShowGamePage(string appID)
    {
      gameHost.ShowGamePage(appID);
    }

		public void ShareImage(string imagePath, string mimeType, string message)
    {      
		}

		public void ShareFile(string filePath, string mimeType, string message)
		{			
		}

		public void GetKeyboardInput(string title, string description, string defaultText, KeyboardInputCallback callback, object userData)
		{
			gameHost.GetKeyboardInput(title, description, defaultText, callback, userData);
		}

    internal void UpdateInternal(float secondsElapsed)
    {
			// The first frame update ends the loading indicator. The clamped step is both stored
			// and added to the running total.
			loadingContent = false;
			if (secondsElapsed > MaxSecondsElapsed) {
				secondsElapsed = MaxSecondsElapsed;
			}
			this.secondsElapsed = secondsElapsed;
			totalSecondsElapsed += secondsElapsed;
			Update(secondsElapsed);
    }

		public virtual void Draw() {			
		}

		/// <summary>
		/// Each UI gets its own draw batch. The secondary UI is drawn after the primary, so it
		/// appears on top.
		/// </summary>
		public virtual void DrawUserInterface() {
			gameHost.BeginDrawImages(false);
			userInterface.Draw();
			gameHost.EndDrawImages();

			if (SecondaryUI != null) {
        gameHost.BeginDrawImages(false);
        SecondaryUI.Draw();
        gameHost.EndDrawImages();
      }
		}

		public virtual void Update(float secondsElapsed)
    {
      StorageManager?.Update(secondsElapsed);

			if (frameDelayedActions.Count > 0)
			{
				// An action with delay 0 is marked for removal and then run, so it runs exactly
				// once.
				foreach (var frameAction in frameDelayedActions) {
					if (frameAction.FrameDelay == 0) {
						frameDelayedActionsToRemove.Add(frameAction);
						frameAction.Action();
					} else {
						--frameAction.FrameDelay;
					}
				}
			}

			if (frameDelayedActionsToRemove.Count > 0)
			{
				foreach (var frameActionToRemove in frameDelayedActionsToRemove) {
					frameDelayedActions.Remove(frameActionToRemove);
				}
				frameDelayedActionsToRemove.Clear();
			}

			InputManager.Update(secondsElapsed);
			if (GameHost.IsActive) {				
				// The secondary UI takes input only when it exists, is not a mirror of the primary
				// screen, and has an active input element. Otherwise the primary UI takes it.
				if(SecondaryUI != null && Instance.GameHost.MultiScreenMode != EMultiScreenMode.SecondaryMirrorsPrimary && SecondaryUI.ActiveInputUIElement != null) {
					InputManager.UpdateUserInterface(SecondaryUI);
				} else {
          InputManager.UpdateUserInterface(userInterface);
        }
			}

			if (SecondaryUI != null) {
				SecondaryUI.Update(secondsElapsed);
			}

			userInterface.Update(secondsElapsed);

			if (AppStore.LeaderboardInterface != null) {
				AppStore.LeaderboardInterface.Update(secondsElapsed);
			}

			if (transitionGameState != null) {
				if (!transitionGameState.UpdateTransitionInternal(secondsElapsed)) {
					transitionGameState.Stop();
					transitionGameState = null;
				}
			}

			if (currentGameState != null)
			{
				// Pausing stops only the current state's update, unless the state opts in with
				// UpdateWhenPaused. Input, UIs, transitions and music keep updating.
				if (!paused || currentGameState.UpdateWhenPaused) {
					currentGameState.Update(secondsElapsed);
				}
			}


			// A fade-out takes priority, and the fade-in runs only after it has finished. Example:
			// a 4 second fade-in at musicVolume 0.7 plays at 0.25 times 0.7 = 0.175 after one
			// second.
			if (BackgroundMusicIsPlaying) {
				if (musicFadeOutSeconds > 0) {
					musicSeconds += secondsElapsed;
					if (musicSeconds > musicFadeOutSeconds) {
						musicFadeOutSeconds = 0;
						StopBackgroundMusic(false);
						FadeMusicIn();
					} else {
						musicFade = 1 - (musicSeconds / musicFadeOutSeconds);
						UpdateBackgroundMusicVolume();
					}
				} else {
					if (musicFadeInSeconds > 0) {
						musicSeconds += secondsElapsed;
						if (musicSeconds > musicFadeInSeconds) {
							SetBackgroundMusicVolume(musicVolume);
							musicFade = 1;
							musicFadeInSeconds = 0;
						} else {
							musicFade = musicSeconds / musicFadeInSeconds;
							UpdateBackgroundMusicVolume();
						}
					}
				}
			}
		}

		private void UpdateBackgroundMusicVolume() {
			// Only touches the player while music plays, so volume changes made while stopped take
			// effect at the next FadeMusicIn.
			if (BackgroundMusicIsPlaying) {
				SetBackgroundMusicVolume(musicVolume * musicFade);
			}
		}

    /// <summary>
    /// Clears the entire screen with the specified color.
    /// </summary>
    public void ClearScreen(PixColor color)
    {
      gameHost.ClearScreen(color);
    }

		public void ClearDepth() {
			gameHost.ClearDepth();
		}

    public Stream OpenSaveFile(string filename, bool readOnly, bool truncate) {
      return StorageManager.OpenSaveFile(filename, readOnly, truncate);
    }

		public bool SaveFileExists(string filename) {
			return StorageManager.FileExists(filename);
		}

		public void DeleteSaveFile(string filename) {
			StorageManager.DeleteFile(filename);
		}

		/// <summary>
		/// The type must match the one written by WriteSaveData, since the XML serializer is built
		/// from it.
		/// </summary>
		public object ReadSaveData(string filename, Type objectType) {
			XmlSerializer serializer = new XmlSerializer(objectType);
			using(var stream = OpenSaveFile(filename, true, false)) {
				return  serializer.Deserialize(stream);
			}
		}

    public SaveDataHandle ReserveSaveData(long requiredSpace) {
      return new SaveDataHandle();
    }

		/// <summary>
		/// This method attempts to save the given object to the user's platform specific storage area for game data.  The
		/// given filename can (and should) include any folders in which the game wishes to place the file.
		/// </summary>
		public void WriteSaveData(string filename, object obj) {
			// The serializer uses the object's runtime type, so ReadSaveData must be given that
			// same type.
			XmlSerializer serializer = new XmlSerializer(obj.GetType());			

			if (AppStore.StoreType == EAppStore.WiiU || AppStore.StoreType == EAppStore.N3DS) {
        // For these platforms, saving has to be a 2-phase transaction.  First
        // we serialize the object to a memory stream so we can get the size of
        // the object in bytes.  Then we ask for that amount of space ahead of
        // time.  If we're given this space, we can then go ahead with the
        // actual save of the data.
        using (var memoryStream = new MemoryStream())
        {
          serializer.Serialize(memoryStream, obj);
          byte[] bytes = memoryStream.ToArray();
          SaveDataHandle saveHandle = ReserveSaveData(bytes.Length);
          // When no handle is returned, nothing is written.
          if (saveHandle != null)
          {
            using (var outStream = OpenSaveFile(filename, false, true))
            {
              outStream.Write(bytes, 0, bytes.Length);
            }
            saveHandle.Release();
          }
        }
      }
      else
      {
        // Truncating the file keeps the tail of longer earlier data from following the new XML.
        using (var outStream = OpenSaveFile(filename, false, true))
        {
          serializer.Serialize(outStream, obj);
        }
      }
    }
	}
}
