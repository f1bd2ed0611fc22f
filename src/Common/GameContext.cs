using System;
using System.Collections.Generic;
using System.IO;
using App.Pictures;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tutorials;

namespace Common {
	/// <summary>
	/// Platform host on MonoGame: owns the window, the graphics device, the clock, the input and
	/// the user-data folder, and calls the hooks a game overrides from MonoGame's lifecycle:
	/// ctor → k() (calls A() for the start-up settings) → Initialize: a() creates the session,
	/// then LoadContent: B() → BeginRun: C() → every frame: A(ref Actor.State) per input event,
	/// then d(); Draw: E(), then the draw subscribers → focus: e()/F() → EndRun: c() →
	/// OnExiting: b(), then f().
	/// </summary>
	public class GameContext : Microsoft.Xna.Framework.Game {
		#region Types

		/// <summary>
		/// The five real layouts index 5-entry tables; Unset asks for the current one.
		/// </summary>
		public enum Layout {
			Desktop,
			PhonePortrait,
			PhoneLandscape,
			TabletPortrait,
			TabletLandscape,
			Unset
		}

		/// <summary>
		/// Device orientation: azz upright portrait, BAA portrait upside down, BAa landscape left,
		/// BAB landscape right. Portrait and PortraitFlipped are azz and BAA under their other
		/// names.
		/// </summary>
		public enum Orientation {
			azz,
			BAA,
			BAa,
			BAB,
			Portrait = azz,
			PortraitFlipped = BAA
		}

		public enum FolderKind {
			/// <summary>
			/// The user-data folder.
			/// </summary>
			azW
		}

		public enum bic {
			/// <summary>
			/// Desktop window.
			/// </summary>
			azT
		}

		/// <summary>
		/// A screen or window size in pixels.
		/// </summary>
		public struct bip {
			public int W;
			public int H;

			public bip(int width, int height) {
				W = width;
				H = height;
			}
		}

		/// <summary>
		/// Start-up settings the game hands over in A(); kept for the lifetime of the host.
		/// </summary>
		public class StartupSettings {
		}

		public delegate void DrawHandler();
		public delegate void DeviceResetHandler();
		public delegate void DeviceLostHandler();
		public delegate bool DeviceCreatedHandler();
		/// <summary>
		/// Null asks for the current cursor state; a value sets it. Null comes back when there is
		/// no cursor to ask.
		/// </summary>
		public delegate bool? CursorVisibilityHandler(bool? enabled);

		#endregion Types
		#region Fields

		/// <summary>
		/// Window size when none is given: the 640x480 layout at one and a half times.
		/// </summary>
		private const int DefaultWindowWidth = 960;
		private const int DefaultWindowHeight = 720;
		private const double KeyRepeatDelay = 0.5;
		private const double KeyRepeatInterval = 0.1;
		private const int PumpFrameMilliseconds = 1000 / 60;
		private const double MessageSeconds = 3.0;

		private static string dataFolder;
		private static GameContext current;

		protected GraphicsDeviceManager DeviceManager;
		private readonly bool startFullScreen;
		private readonly bip? fullScreenSize;
		private readonly bip? windowSize;
		private readonly bool allowResize;
		private readonly string commandLine;
		private readonly bic mode;
		private string windowTitle;
		private StartupSettings startupSettings;
		private bool startupFlag;
		private bool constructed;
		private bool initialized;
		private bool ended;
		private bool contentUnloaded;

		private ContentLoader loader;
		private DisplayMetrics metrics;
		private BoardView boardView;
		private MouseInput mouseInput;
		private FontFace mainFont;
		private TextPanel messagePanel;

		private double totalTime;
		private float frameTime;
		private bool pumping;

		private KeyboardState keyboard;
		private KeyboardState previousKeyboard;
		private Keys? repeatKey;
		private double repeatAt;

		private readonly List<DrawHandler> drawHandlers = new List<DrawHandler>();
		private readonly List<DeviceResetHandler> resetHandlers = new List<DeviceResetHandler>();
		private readonly List<DeviceLostHandler> lostHandlers = new List<DeviceLostHandler>();
		private readonly List<DeviceCreatedHandler> createdHandlers = new List<DeviceCreatedHandler>();

		/// <summary>
		/// The game's encrypted file store; GameBoard sets it before k().
		/// </summary>
		public FileStore Store;

		public CursorVisibilityHandler CursorVisibilityCallback { get; set; }

		#endregion Fields
		#region Constructor

		protected GameContext(bool startFullScreen, bip? fullScreenSize, string windowTitle, string dataFolder, bool allowResize, bip? windowSize, string commandLine, bic mode) {
			current = this;
			GameContext.dataFolder = dataFolder;
			this.startFullScreen = startFullScreen;
			this.fullScreenSize = fullScreenSize;
			this.windowTitle = windowTitle;
			this.allowResize = allowResize;
			this.windowSize = windowSize;
			this.commandLine = commandLine;
			this.mode = mode;
			if (!string.IsNullOrEmpty(dataFolder)) {
				Directory.CreateDirectory(dataFolder);
			}

			DeviceManager = new GraphicsDeviceManager(this);
			DeviceManager.DeviceCreated += OnDeviceCreated;
			DeviceManager.DeviceReset += OnDeviceReset;
			DeviceManager.DeviceDisposing += OnDeviceDisposing;
			// Content names arrive relative to the program folder ("Content/...").
			Content.RootDirectory = "";
			IsFixedTimeStep = true;
		}

		/// <summary>
		/// Finishes construction once the game's settings exist: takes the start-up settings and
		/// applies the window size, full screen, title and resizing.
		/// </summary>
		protected void k() {
			if (constructed) {
				Log.i(null);
				return;
			}
			startupSettings = A();
			bip? size = startFullScreen ? fullScreenSize : windowSize;
			if (startFullScreen && size == null) {
				DisplayMode display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
				size = new bip(display.Width, display.Height);
			}
			DeviceManager.PreferredBackBufferWidth = size != null ? size.Value.W : DefaultWindowWidth;
			DeviceManager.PreferredBackBufferHeight = size != null ? size.Value.H : DefaultWindowHeight;
			DeviceManager.IsFullScreen = startFullScreen;
			DeviceManager.ApplyChanges();
			Window.Title = windowTitle ?? "";
			Window.AllowUserResizing = allowResize;
			Window.ClientSizeChanged += OnClientSizeChanged;
			Window.OrientationChanged += OnOrientationChanged;
			Log.c("Window " + DeviceManager.PreferredBackBufferWidth + " x " + DeviceManager.PreferredBackBufferHeight + (startFullScreen ? " (full screen)" : "") + ", mode " + mode.ToString() + ", command line: " + commandLine);
			constructed = true;
		}

		/// <summary>
		/// Records the start-up flag the game sets once its settings and language are ready.
		/// </summary>
		protected void A(bool ready) {
			startupFlag = ready;
		}

		#endregion Constructor
		#region Hooks

		/// <summary>
		/// Start-up settings; called once from k().
		/// </summary>
		protected virtual StartupSettings A() {
			return new StartupSettings();
		}

		/// <summary>
		/// Creates the session; false ends the program.
		/// </summary>
		protected virtual bool a() {
			return true;
		}

		/// <summary>
		/// Loads content.
		/// </summary>
		protected virtual bool B() {
			return true;
		}

		/// <summary>
		/// Unloads content.
		/// </summary>
		protected virtual void b() {
		}

		/// <summary>
		/// Runs once before the first frame.
		/// </summary>
		protected virtual bool C() {
			return true;
		}

		/// <summary>
		/// Runs once after the last frame.
		/// </summary>
		protected virtual void c() {
		}

		/// <summary>
		/// Updates one frame; false skips the rest of the frame's update.
		/// </summary>
		protected virtual bool d() {
			return true;
		}

		/// <summary>
		/// The window size or orientation changed.
		/// </summary>
		protected virtual void D() {
		}

		/// <summary>
		/// The window gained focus.
		/// </summary>
		protected virtual void e() {
		}

		/// <summary>
		/// Draws one frame.
		/// </summary>
		protected virtual void E() {
		}

		/// <summary>
		/// Releases the session before the program ends.
		/// </summary>
		protected virtual void f() {
		}

		/// <summary>
		/// The window lost focus.
		/// </summary>
		protected virtual void F() {
		}

		/// <summary>
		/// Handles one input event; true when it was used.
		/// </summary>
		protected virtual bool A(ref Actor.State state) {
			return false;
		}

		#endregion Hooks
		#region MonoGame lifecycle

		protected override void Initialize() {
			loader = new ContentLoader(this);
			metrics = new DisplayMetrics(this);
			boardView = new BoardView(this);
			_ = Qf;
			keyboard = Keyboard.GetState();
			previousKeyboard = keyboard;
			// The session must exist before base.Initialize, which runs LoadContent.
			if (!a()) {
				Log.e("Could not create the game.");
				Exit();
				return;
			}
			initialized = true;
			base.Initialize();
		}

		protected override void LoadContent() {
			contentUnloaded = false;
			if (!B()) {
				Log.e("Could not load all content.");
			}
		}

		protected override void UnloadContent() {
			UnloadGameContent();
		}

		protected override void BeginRun() {
			if (!initialized) {
				return;
			}
			if (!C()) {
				Log.e("Could not start the game.");
			}
		}

		protected override void EndRun() {
			EndGame();
		}

		/// <summary>
		/// MonoGame raises OnExiting before EndRun; c() runs once, at whichever comes first.
		/// </summary>
		private void EndGame() {
			if (ended || !initialized) {
				return;
			}
			ended = true;
			c();
		}

		protected override void OnExiting(object sender, ExitingEventArgs args) {
			// The game ends, then its content goes, then the session: f() releases the session
			// that c() and b() still use.
			EndGame();
			UnloadGameContent();
			f();
			if (mainFont != null) {
				mainFont.Unload();
			}
			base.OnExiting(sender, args);
		}

		/// <summary>
		/// Focus changes reach the game only once its session exists.
		/// </summary>
		protected override void OnActivated(object sender, EventArgs args) {
			base.OnActivated(sender, args);
			if (initialized && !ended) {
				e();
			}
		}

		protected override void OnDeactivated(object sender, EventArgs args) {
			base.OnDeactivated(sender, args);
			if (initialized && !ended) {
				F();
			}
		}

		protected override void Update(GameTime gameTime) {
			frameTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
			totalTime += frameTime;
			if (!initialized || ended) {
				return;
			}
			if (IsActive && !IsInputLocked()) {
				ReadInput();
			}
			if (!d()) {
				return;
			}
			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime) {
			if (!initialized || ended) {
				return;
			}
			DrawFrame();
			base.Draw(gameTime);
		}

		/// <summary>
		/// Draws the game, then every draw subscriber, with the renderer reset for the frame.
		/// </summary>
		private void DrawFrame() {
			if (loader != null) {
				loader.BeginFrame();
			}
			E();
			DrawHandler[] handlers;
			lock (drawHandlers) {
				handlers = drawHandlers.ToArray();
			}
			for (int i = 0; i < handlers.Length; i++) {
				handlers[i]();
			}
			if (loader != null) {
				loader.EndFrame();
			}
		}

		private void UnloadGameContent() {
			if (contentUnloaded) {
				return;
			}
			contentUnloaded = true;
			b();
		}

		private void OnDeviceCreated(object sender, EventArgs args) {
			DeviceCreatedHandler[] handlers = createdHandlers.ToArray();
			for (int i = 0; i < handlers.Length; i++) {
				if (!handlers[i]()) {
					Log.e("A device-created handler failed.");
				}
			}
		}

		private void OnDeviceReset(object sender, EventArgs args) {
			if (loader != null) {
				loader.RestoreViewport();
			}
			DeviceResetHandler[] handlers = resetHandlers.ToArray();
			for (int i = 0; i < handlers.Length; i++) {
				handlers[i]();
			}
		}

		private void OnDeviceDisposing(object sender, EventArgs args) {
			DeviceLostHandler[] handlers = lostHandlers.ToArray();
			for (int i = 0; i < handlers.Length; i++) {
				handlers[i]();
			}
		}

		private void OnClientSizeChanged(object sender, EventArgs args) {
			Rectangle bounds = Window.ClientBounds;
			if (bounds.Width <= 0 || bounds.Height <= 0) {
				return;
			}
			if (DeviceManager.PreferredBackBufferWidth == bounds.Width && DeviceManager.PreferredBackBufferHeight == bounds.Height) {
				return;
			}
			DeviceManager.PreferredBackBufferWidth = bounds.Width;
			DeviceManager.PreferredBackBufferHeight = bounds.Height;
			DeviceManager.ApplyChanges();
			D();
		}

		private void OnOrientationChanged(object sender, EventArgs args) {
			D();
		}

		#endregion MonoGame lifecycle
		#region Handlers

		public void Subscribe(DrawHandler handler) {
			lock (drawHandlers) {
				drawHandlers.Add(handler);
			}
		}

		public void Subscribe(DeviceResetHandler handler) {
			resetHandlers.Add(handler);
		}

		public void Subscribe(DeviceLostHandler handler) {
			lostHandlers.Add(handler);
		}

		public void Subscribe(DeviceCreatedHandler handler) {
			createdHandlers.Add(handler);
		}

		/// <summary>
		/// Delegates compare by target and method, so a new delegate for the same method removes
		/// the one subscribed earlier. A panel may unsubscribe from a timer thread, hence the lock.
		/// </summary>
		public void Unsubscribe(DrawHandler handler) {
			lock (drawHandlers) {
				drawHandlers.Remove(handler);
			}
		}

		public void Unsubscribe(DeviceResetHandler handler) {
			resetHandlers.Remove(handler);
		}

		public void Unsubscribe(DeviceLostHandler handler) {
			lostHandlers.Remove(handler);
		}

		public void Unsubscribe(DeviceCreatedHandler handler) {
			createdHandlers.Remove(handler);
		}

		#endregion Handlers
		#region Time

		/// <summary>
		/// Seconds since the program started, advanced by every update and by Step.
		/// </summary>
		public double TotalAppTime {
			get { return totalTime; }
		}

		public double QK => TotalAppTime;
		public double Time => TotalAppTime;
		public double GameTime => TotalAppTime;
		public double ElapsedSeconds => TotalAppTime;

		/// <summary>
		/// Seconds the last frame took.
		/// </summary>
		public float FrameTime {
			get { return frameTime; }
		}

		public float QL => FrameTime;
		public float TimeDelta => FrameTime;
		public float DeltaTime => FrameTime;
		public float Elapsed => FrameTime;

		/// <summary>
		/// Moves the clock on by hand, as a frame of that many milliseconds would.
		/// </summary>
		public void Step(int milliseconds) {
			frameTime = milliseconds / 1000f;
			totalTime += frameTime;
		}

		/// <summary>
		/// Forgets the time spent since the last frame, so a long pause is not one long step.
		/// </summary>
		public void Reset() {
			ResetElapsedTime();
			frameTime = 0f;
		}

		/// <summary>
		/// Starts a hand-driven frame pump and returns the state A(int) and a(int) take: the
		/// milliseconds one pumped frame lasts. Input is locked while the pump runs.
		/// </summary>
		public int W() {
			pumping = true;
			return PumpFrameMilliseconds;
		}

		/// <summary>
		/// One pumped frame: moves the clock on, updates and draws.
		/// </summary>
		public void A(int frameMilliseconds) {
			Step(frameMilliseconds);
			d();
			U();
		}

		/// <summary>
		/// Ends the frame pump and forgets the wall-clock time it took.
		/// </summary>
		public void a(int frameMilliseconds) {
			pumping = false;
			ResetElapsedTime();
		}

		/// <summary>
		/// Draws one frame now and shows it, outside MonoGame's loop.
		/// </summary>
		public void U() {
			if (GraphicsDevice == null) {
				return;
			}
			DrawFrame();
			GraphicsDevice.Present();
		}

		#endregion Time
		#region Graphics

		/// <summary>
		/// The renderer; null until the graphics device exists.
		/// </summary>
		public ContentLoader Graphics {
			get { return loader; }
		}

		public ContentLoader Qb => Graphics;
		public ContentLoader Loader => Graphics;
		public ContentLoader Renderer => Graphics;
		public ContentLoader Surface => Graphics;
		public ContentLoader p() => Graphics;

		/// <summary>
		/// Screen sizes and scales; null until the graphics device exists.
		/// </summary>
		public DisplayMetrics Display {
			get { return metrics; }
		}

		public DisplayMetrics QB => Display;
		public DisplayMetrics Screen => Display;
		public DisplayMetrics Metrics => Display;
		public DisplayMetrics Viewport => Display;

		public BoardView GetBoardView() {
			return boardView;
		}

		public BoardView P() => GetBoardView();

		public ContentManager Q() {
			return Content;
		}

		/// <summary>
		/// Screen rectangle in pixels once the program runs; null before.
		/// </summary>
		public static Dimension? ah() {
			if (current == null || current.metrics == null) {
				return null;
			}
			ISize size = current.metrics.GetSize();
			return new Dimension(0f, 0f, size.W, size.H);
		}

		/// <summary>
		/// The font shared by the whole program (DejaVu Sans), made on first use.
		/// </summary>
		public FontFace MainFont {
			get {
				if (mainFont == null) {
					mainFont = new FontFace(this, new FontFace.FontSource(FontFace.DefaultFontFile));
				}
				return mainFont;
			}
		}

		public FontFace QA => MainFont;

		/// <summary>
		/// Shows a message panel over everything (e.g. "Please wait..."), replacing any earlier
		/// one.
		/// </summary>
		public void ShowMessage(string text, TextPanel.PanelAnchor anchor, float scale) {
			if (messagePanel != null) {
				messagePanel.Dispose();
			}
			messagePanel = new TextPanel(this, MainFont, null, text, anchor, scale);
			messagePanel.ScheduleDispose(MessageSeconds);
		}

		public void A(string text, TextPanel.PanelAnchor anchor, float scale) => ShowMessage(text, anchor, scale);

		/// <summary>
		/// Sets the window title.
		/// </summary>
		public void SetTitle(string title) {
			windowTitle = title;
			Window.Title = title ?? "";
		}

		public void a(string title) => SetTitle(title);

		/// <summary>
		/// Saves what is on screen as a PNG (or JPG by the extension) at path.
		/// </summary>
		public void SaveScreenshot(string path, bool logResult) {
			if (GraphicsDevice == null) {
				return;
			}
			try {
				int width = GraphicsDevice.PresentationParameters.BackBufferWidth;
				int height = GraphicsDevice.PresentationParameters.BackBufferHeight;
				Color[] pixels = new Color[width * height];
				GraphicsDevice.GetBackBufferData(pixels);
				// The screen is opaque whatever alpha the blending left in the back buffer.
				for (int i = 0; i < pixels.Length; i++) {
					pixels[i].A = 255;
				}
				string folder = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(folder)) {
					Directory.CreateDirectory(folder);
				}
				using (Texture2D shot = new Texture2D(GraphicsDevice, width, height))
				using (FileStream file = new FileStream(path, FileMode.Create)) {
					shot.SetData(pixels);
					if (path.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)) {
						shot.SaveAsJpeg(file, width, height);
					} else {
						shot.SaveAsPng(file, width, height);
					}
				}
				if (logResult) {
					Log.c("Screenshot saved: " + path);
				}
			} catch (Exception ex) {
				Log.A(ex, path);
			}
		}

		public void C(string path, bool logResult) => SaveScreenshot(path, logResult);

		#endregion Graphics
		#region Layout

		/// <summary>
		/// True when the back buffer is at least as wide as it is tall.
		/// </summary>
		public bool IsLandscape() {
			if (metrics == null) {
				return true;
			}
			ISize size = metrics.GetSize();
			return size.W >= size.H;
		}

		public bool al() => IsLandscape();

		public Orientation GetOrientation() {
			switch (Window.CurrentOrientation) {
				case DisplayOrientation.Portrait:
					return Orientation.azz;
				case DisplayOrientation.PortraitDown:
					return Orientation.BAA;
				case DisplayOrientation.LandscapeRight:
					return Orientation.BAB;
				case DisplayOrientation.LandscapeLeft:
					return Orientation.BAa;
			}
			return IsLandscape() ? Orientation.BAa : Orientation.azz;
		}

		public Orientation aK() => GetOrientation();

		/// <summary>
		/// Returns layout, or the current layout when it is Unset: the hybrid mode picks desktop,
		/// phone or tablet, and the window shape picks portrait or landscape.
		/// </summary>
		public Layout GetOrientation(Layout layout) {
			if (layout != Layout.Unset) {
				return layout;
			}
			if (Platform2.IsTabletDetected()) {
				return IsLandscape() ? Layout.TabletLandscape : Layout.TabletPortrait;
			}
			if (Platform2.IsMobileDetected()) {
				return IsLandscape() ? Layout.PhoneLandscape : Layout.PhonePortrait;
			}
			return Layout.Desktop;
		}

		public Layout A(Layout layout) => GetOrientation(layout);

		/// <summary>
		/// The current layout, handed to the game when the window changes shape.
		/// </summary>
		public Layout aj() {
			return GetOrientation(Layout.Unset);
		}

		/// <summary>
		/// True on a phone held upright.
		/// </summary>
		public bool aM() {
			return GetOrientation(Layout.Unset) == Layout.PhonePortrait;
		}

		/// <summary>
		/// The largest size with the 640x480 layout's shape inside width by height (either may be
		/// null for "any"), clamped to maxWidth by maxHeight; with grow set, a single given side
		/// decides the size alone.
		/// </summary>
		public Size FitLayoutSize(float? width, float? height, float? maxWidth, float? maxHeight, bool grow) {
			float ratio = (float)DisplayMetrics.LogicalWidth / DisplayMetrics.LogicalHeight;
			float w = width ?? DisplayMetrics.LogicalWidth;
			float h = height ?? DisplayMetrics.LogicalHeight;
			if (maxWidth != null && w > maxWidth.Value) {
				w = maxWidth.Value;
			}
			if (maxHeight != null && h > maxHeight.Value) {
				h = maxHeight.Value;
			}
			if (grow && width == null && height != null) {
				return new Size(h * ratio, h);
			}
			if (grow && height == null && width != null) {
				return new Size(w, w / ratio);
			}
			if (w / h > ratio) {
				return new Size(h * ratio, h);
			}
			return new Size(w, w / ratio);
		}

		public Size A(float? width, float? height, float? maxWidth, float? maxHeight, bool grow) => FitLayoutSize(width, height, maxWidth, maxHeight, grow);

		#endregion Layout
		#region Input

		/// <summary>
		/// The system mouse; made on first use. Its J() runs after each drawn frame.
		/// </summary>
		public MouseInput MouseInput {
			get {
				if (mouseInput == null) {
					mouseInput = new MouseInput(this);
				}
				return mouseInput;
			}
		}

		public MouseInput Qf => MouseInput;

		public bool IsShiftDown() {
			return keyboard.IsKeyDown(Keys.LeftShift) || keyboard.IsKeyDown(Keys.RightShift);
		}

		public bool IsControlDown() {
			return keyboard.IsKeyDown(Keys.LeftControl) || keyboard.IsKeyDown(Keys.RightControl);
		}

		public bool IsAltDown() {
			return keyboard.IsKeyDown(Keys.LeftAlt) || keyboard.IsKeyDown(Keys.RightAlt);
		}

		/// <summary>
		/// Control key set: Control without Alt turns keys into commands (new game, undo, redo,
		/// layouts by digit).
		/// </summary>
		public bool aD() => IsControlDown();

		/// <summary>
		/// Alt key set: deck and layout options, help and decks by digit.
		/// </summary>
		public bool aB() => IsAltDown();

		/// <summary>
		/// Input is locked while frames are pumped by hand.
		/// </summary>
		public bool IsInputLocked() {
			return pumping;
		}

		/// <summary>
		/// Tab moves the focus only while Alt is up (Alt+Tab belongs to the system).
		/// </summary>
		public bool IsTabNavigationBlocked() {
			return IsAltDown();
		}

		/// <summary>
		/// True while a key mapped to command is held.
		/// </summary>
		public bool IsCommandDown(InputCommand command) {
			Keys[] keys = keyboard.GetPressedKeys();
			for (int i = 0; i < keys.Length; i++) {
				InputCommand? mapped = MapKey(keys[i]);
				if (mapped != null && mapped.Value == command) {
					return true;
				}
			}
			return false;
		}

		public bool A(InputCommand command) => IsCommandDown(command);

		/// <summary>
		/// Converts a pointer position in pixels to the 640x480 layout.
		/// </summary>
		public Vector2 ToLayout(ref Vector2 position) {
			if (metrics == null) {
				return position;
			}
			return position / metrics.Scale;
		}

		public Vector2 A(ref Vector2 position) => ToLayout(ref position);

		/// <summary>
		/// Turns the game's cursor on.
		/// </summary>
		public void J() {
			if (CursorVisibilityCallback != null) {
				CursorVisibilityCallback(true);
			}
		}

		/// <summary>
		/// Turns the game's cursor off.
		/// </summary>
		public void j() {
			if (CursorVisibilityCallback != null) {
				CursorVisibilityCallback(false);
			}
		}

		/// <summary>
		/// True when the game's cursor is on, or when there is no cursor to ask.
		/// </summary>
		public bool K() {
			if (CursorVisibilityCallback == null) {
				return true;
			}
			bool? on = CursorVisibilityCallback(null);
			return on == null || on.Value;
		}

		/// <summary>
		/// Turns this frame's mouse and keyboard changes into input events for A(ref state):
		/// Located for a move, Bullet for a button (Count 0 left, 1 right, 2 middle; Dashing =
		/// down), Delay for the wheel (Time = steps), Kill for a key going down or repeating
		/// (Dashing = repeat) and Knockback for a key going up.
		/// </summary>
		private void ReadInput() {
			Actor.State state;
			float now = (float)totalTime;
			MouseInput mouse = MouseInput;
			mouse.Read();
			if (mouse.HasMoved()) {
				state = new Actor.State { Kind = Actor.StateKind.Located, Position = mouse.GetPosition(), Time = now };
				A(ref state);
			}
			for (sbyte button = 0; button < MouseInput.ButtonCount; button++) {
				if (mouse.HasChanged(button)) {
					state = new Actor.State { Kind = Actor.StateKind.Bullet, Position = mouse.GetPosition(), Count = button, Dashing = mouse.IsDown(button), Time = now };
					A(ref state);
				}
			}

			if (mouse.GetWheelSteps() != 0f) {
				state = new Actor.State { Kind = Actor.StateKind.Delay, Position = mouse.GetPosition(), Time = mouse.GetWheelSteps() };
				A(ref state);
			}

			previousKeyboard = keyboard;
			keyboard = Keyboard.GetState();
			Keys[] down = keyboard.GetPressedKeys();
			for (int i = 0; i < down.Length; i++) {
				if (previousKeyboard.IsKeyUp(down[i])) {
					repeatKey = down[i];
					repeatAt = totalTime + KeyRepeatDelay;
					SendKey(down[i], Actor.StateKind.Kill, false, now);
				}
			}
			Keys[] wasDown = previousKeyboard.GetPressedKeys();
			for (int i = 0; i < wasDown.Length; i++) {
				if (keyboard.IsKeyUp(wasDown[i])) {
					if (repeatKey == wasDown[i]) {
						repeatKey = null;
					}
					SendKey(wasDown[i], Actor.StateKind.Knockback, false, now);
				}
			}
			if (repeatKey != null && totalTime >= repeatAt) {
				repeatAt = totalTime + KeyRepeatInterval;
				SendKey(repeatKey.Value, Actor.StateKind.Kill, true, now);
			}
		}

		private void SendKey(Keys key, Actor.StateKind kind, bool repeat, float now) {
			InputCommand? command = MapKey(key);
			if (command == null) {
				return;
			}
			Actor.State state = new Actor.State { Kind = kind, Target = command.Value, Dashing = repeat, Position = MouseInput.GetPosition(), Time = now };
			A(ref state);
		}

		/// <summary>
		/// Keyboard to commands. Control and Alt pick the command keys (Ctrl+N new game, Ctrl+Z
		/// undo, Ctrl+Y redo, Alt+D deck options, Alt+L layout options); digits give Digit0 to
		/// Digit9 and other letters their upper-case character.
		/// </summary>
		private InputCommand? MapKey(Keys key) {
			if (key >= Keys.D0 && key <= Keys.D9) {
				return InputCommand.Digit0 + (key - Keys.D0);
			}
			if (key >= Keys.NumPad0 && key <= Keys.NumPad9) {
				return InputCommand.Digit0 + (key - Keys.NumPad0);
			}
			switch (key) {
				case Keys.Up:
					return InputCommand.Up;
				case Keys.Down:
					return InputCommand.Down;
				case Keys.PageUp:
					return InputCommand.PageUp;
				case Keys.PageDown:
					return InputCommand.PageDown;
				case Keys.Enter:
					return InputCommand.Confirm;
				case Keys.Space:
					return InputCommand.Activate;
				case Keys.Escape:
					return InputCommand.Back;
				case Keys.Back:
					return InputCommand.Delete;
				case Keys.Tab:
					return InputCommand.Tab;
				case Keys.F1:
					return InputCommand.Help;
				case Keys.F2:
					return InputCommand.NewGame;
				case Keys.F12:
					return InputCommand.LogWindow;
			}
			if (IsControlDown() && !IsAltDown()) {
				switch (key) {
					case Keys.N:
						return InputCommand.NewGame;
					case Keys.Z:
						return InputCommand.Undo;
					case Keys.Y:
						return InputCommand.Redo;
				}
			}
			if (IsAltDown()) {
				switch (key) {
					case Keys.D:
						return InputCommand.DeckOptions;
					case Keys.L:
						return InputCommand.LayoutOptions;
				}
			}
			if (key >= Keys.A && key <= Keys.Z) {
				return (InputCommand)(int)('A' + (key - Keys.A));
			}
			return null;
		}

		#endregion Input
		#region Folders

		/// <summary>
		/// Folder for the log: the user-data folder.
		/// </summary>
		public string QS {
			get { return dataFolder; }
		}

		/// <summary>
		/// The folder of a kind, or its sub-folder sub, without a trailing slash.
		/// </summary>
		public static string A(FolderKind kind, string sub) {
			string root = dataFolder ?? "";
			if (string.IsNullOrEmpty(sub)) {
				return root.TrimEnd('/', '\\');
			}
			return Path.Combine(root, sub).TrimEnd('/', '\\');
		}

		/// <summary>
		/// A sub-folder of the user-data folder, created when create is set.
		/// </summary>
		public string a(string sub, bool create) {
			string folder = A(FolderKind.azW, sub);
			if (create && !string.IsNullOrEmpty(folder)) {
				Directory.CreateDirectory(folder);
			}
			return folder;
		}

		/// <summary>
		/// Two-letter country code of the user's region.
		/// </summary>
		public string QM {
			get {
				try {
					return System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
				} catch (Exception ex) {
					Log.A(ex, "Region");
					return "";
				}
			}
		}

		public FileStore akU => Store;
		public FileStore SafeAsyncSerial => Store;

		#endregion Folders
	}
}
