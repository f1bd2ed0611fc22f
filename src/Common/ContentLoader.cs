using System;
using System.Collections.Generic;
using App.Pictures;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Common {
	/// <summary>
	/// The renderer: render states (blend, depth, culling, lighting), the viewport, the world
	/// matrix stack, render targets, the shared sprite batch text draws into, and the effect
	/// (a MonoGame BasicEffect) quads and triangles draw with.
	/// Quads are given in the 640x480 logical layout; the layout projection turns them into the
	/// -1..1 space, where the world matrix stack applies. While Camera is set (the game's table),
	/// quads are given in table units and drawn through that camera instead. Triangle buffers are
	/// given in the -1..1 space directly.
	/// </summary>
	public class ContentLoader {
		#region Types

		/// <summary>
		/// ModeDefault and Mode1 to Mode19 are the picture blend types 0 to 19 (Picture.Mode - 4
		/// gives the mode). aZl, aZY, aZy, aZo, aZh and aZZ are the particle blend types 0 to 5.
		/// </summary>
		public enum BlendMode {
			ModeDefault = 0,
			Mode1 = 1,
			Mode2 = 2,
			Mode3 = 3,
			Mode4 = 4,
			Mode5 = 5,
			Mode6 = 6,
			Mode7 = 7,
			Mode8 = 8,
			Mode9 = 9,
			Mode10 = 10,
			Mode11 = 11,
			Mode12 = 12,
			Mode13 = 13,
			Mode14 = 14,
			Mode15 = 15,
			Mode16 = 16,
			Mode17 = 17,
			Mode18 = 18,
			Mode19 = 19,
			/// <summary>
			/// Premultiplied alpha (MonoGame's BlendState.AlphaBlend).
			/// </summary>
			AlphaBlend,
			/// <summary>
			/// Particles: straight alpha.
			/// </summary>
			aZl,
			/// <summary>
			/// Particles: premultiplied alpha.
			/// </summary>
			aZY,
			/// <summary>
			/// Particles: additive.
			/// </summary>
			aZy,
			/// <summary>
			/// Particles: additive weighted by alpha.
			/// </summary>
			aZo,
			/// <summary>
			/// Particles: multiply.
			/// </summary>
			aZh,
			/// <summary>
			/// Particles: screen.
			/// </summary>
			aZZ,
			/// <summary>
			/// Highlight glow: additive weighted by alpha.
			/// </summary>
			aZz
		}

		/// <summary>
		/// Draws inside a 2D scope: saves the state, optionally clears the world transform, turns
		/// depth and culling off and pauses the shared sprite batch; Dispose puts it all back.
		/// </summary>
		public sealed class RenderScopeGuard : IDisposable {
			private readonly ContentLoader loader;
			private readonly bool savedTransform;
			private readonly bool savedDepth;
			private readonly bool pausedBatch;
			private readonly CullMode savedCull;

			public RenderScopeGuard(ContentLoader loader, bool resetTransform, bool disableDepth, bool pauseBatch) {
				this.loader = loader;
				if (loader == null) {
					return;
				}
				savedTransform = resetTransform && loader.SaveCurrentTransform(true);
				savedDepth = disableDepth && loader.DisableDepth(true);
				savedCull = loader.cullMode;
				loader.cullMode = CullMode.None;
				pausedBatch = pauseBatch && loader.SuspendBatch();
			}

			public void Dispose() {
				if (loader == null) {
					return;
				}
				if (pausedBatch) {
					loader.ResumeBatch();
				}
				loader.cullMode = savedCull;
				if (savedDepth) {
					loader.RestoreDepth();
				}
				if (savedTransform) {
					loader.ClearTransformSettings();
				}
			}
		}

		private enum CullMode {
			None,
			/// <summary>
			/// Clockwise faces are the front; counter-clockwise ones are culled.
			/// </summary>
			ClockwiseFront
		}

		#endregion Types
		#region Fields

		private static ContentLoader current;

		private readonly GameContext game;
		private GraphicsDevice device;

		/// <summary>
		/// The effect every quad and triangle draws with.
		/// </summary>
		public BasicEffect nH;

		private SpriteBatch spriteBatch;
		private bool spritesActive;
		private bool spritesSuspended;

		private BlendMode blendMode = BlendMode.ModeDefault;
		private readonly Dictionary<BlendMode, BlendState> blendStates = new Dictionary<BlendMode, BlendState>();

		private bool depthTest;
		private bool depthWrite;
		private readonly Stack<bool[]> depthStack = new Stack<bool[]>();
		private bool shadeSaved;
		private bool[] shadeDepth;
		private CullMode shadeCull;

		private CullMode cullMode = CullMode.None;
		private CullMode? savedCullMode;

		private bool lighting;
		private bool? savedLighting;

		private Matrix world = Matrix.Identity;
		private Matrix objectTransform = Matrix.Identity;
		private readonly Stack<Matrix> matrixStack = new Stack<Matrix>();
		private Matrix[] savedTransform;
		private Matrix[] suspendedTransform;
		private Matrix? suspendedCamera;

		/// <summary>
		/// The board's camera (view times projection) while quads are placed on the table; null
		/// for the flat layout. An overlay pause (g(true)) takes it off until aK().
		/// </summary>
		public Matrix? Camera;

		private readonly Stack<Viewport> drawAreas = new Stack<Viewport>();
		private bool sceneActive;

		private RenderTarget2D renderTarget;
		private bool renderTargetActive;

		#endregion Fields
		#region Construction and frames

		public ContentLoader(GameContext game) {
			this.game = game;
			current = this;
			CreateDeviceObjects();
		}

		private bool CreateDeviceObjects() {
			device = game.GraphicsDevice;
			if (device == null) {
				return false;
			}
			if (nH == null || nH.IsDisposed || nH.GraphicsDevice != device) {
				nH = new BasicEffect(device);
				nH.VertexColorEnabled = true;
				nH.TextureEnabled = false;
				nH.LightingEnabled = false;
			}
			if (spriteBatch == null || spriteBatch.IsDisposed || spriteBatch.GraphicsDevice != device) {
				spriteBatch = new SpriteBatch(device);
				spritesActive = false;
			}
			return true;
		}

		/// <summary>
		/// True once the graphics device and the effect exist.
		/// </summary>
		public bool IsDeviceReady() {
			if (device != game.GraphicsDevice || device == null || device.IsDisposed) {
				CreateDeviceObjects();
			}
			return device != null && !device.IsDisposed && nH != null;
		}

		public bool Q() => IsDeviceReady();

		/// <summary>
		/// Starts a frame: default states, full-screen viewport, no transform, cleared screen.
		/// </summary>
		internal void BeginFrame() {
			if (!IsDeviceReady()) {
				return;
			}
			if (renderTargetActive) {
				EndRenderTarget();
			}
			drawAreas.Clear();
			RestoreViewport();
			RestoreState();
			spritesActive = false;
			spritesSuspended = false;
			device.Clear(Color.Black);
			sceneActive = true;
		}

		/// <summary>
		/// Ends a frame: closes any open sprite batch and render target.
		/// </summary>
		internal void EndFrame() {
			if (device == null) {
				return;
			}
			EndSprites();
			if (renderTargetActive) {
				EndRenderTarget();
			}
			sceneActive = false;
		}

		/// <summary>
		/// True while a frame is being drawn.
		/// </summary>
		public bool IsSceneActive() {
			return sceneActive;
		}

		/// <summary>
		/// Back to the default render state: default blend, no depth, no culling, no lighting, no
		/// transform.
		/// </summary>
		public void RestoreState() {
			blendMode = BlendMode.ModeDefault;
			depthTest = false;
			depthWrite = false;
			depthStack.Clear();
			shadeSaved = false;
			cullMode = CullMode.None;
			savedCullMode = null;
			lighting = false;
			savedLighting = null;
			world = Matrix.Identity;
			objectTransform = Matrix.Identity;
			matrixStack.Clear();
			savedTransform = null;
			suspendedTransform = null;
			Camera = null;
		}

		/// <summary>
		/// Finishes the frame's 2D drawing: closes the shared sprite batch and puts the default
		/// blend mode and transform back.
		/// </summary>
		public void BackButtonDown() {
			EndSprites();
			blendMode = BlendMode.ModeDefault;
			world = Matrix.Identity;
			objectTransform = Matrix.Identity;
		}

		#endregion Construction and frames
		#region Blending

		public void SetBlendMode(BlendMode mode) {
			blendMode = mode;
		}

		public void a(BlendMode mode) => SetBlendMode(mode);

		public void ResetBlendMode() {
			blendMode = BlendMode.ModeDefault;
		}

		public void k() => ResetBlendMode();

		/// <summary>
		/// The MonoGame blend state of a mode. Textures here carry straight alpha, so the default
		/// mode blends by source alpha.
		/// </summary>
		public BlendState GetBlendState(BlendMode mode) {
			BlendState state;
			if (blendStates.TryGetValue(mode, out state)) {
				return state;
			}
			switch (mode) {
				case BlendMode.AlphaBlend:
				case BlendMode.aZY:
				case BlendMode.Mode5:
					state = BlendState.AlphaBlend;
					break;
				case BlendMode.Mode1:
				case BlendMode.aZo:
				case BlendMode.aZz:
					state = MakeBlend(Blend.SourceAlpha, Blend.One, BlendFunction.Add);
					break;
				case BlendMode.Mode2:
				case BlendMode.aZh:
					state = MakeBlend(Blend.DestinationColor, Blend.Zero, BlendFunction.Add);
					break;
				case BlendMode.Mode3:
				case BlendMode.aZZ:
					state = MakeBlend(Blend.One, Blend.InverseSourceColor, BlendFunction.Add);
					break;
				case BlendMode.Mode4:
					state = BlendState.Opaque;
					break;
				case BlendMode.Mode6:
				case BlendMode.aZy:
					state = BlendState.Additive;
					break;
				case BlendMode.Mode7:
					state = MakeBlend(Blend.DestinationColor, Blend.SourceColor, BlendFunction.Add);
					break;
				case BlendMode.Mode8:
					state = MakeBlend(Blend.SourceAlpha, Blend.One, BlendFunction.ReverseSubtract);
					break;
				case BlendMode.Mode9:
					state = MakeBlend(Blend.One, Blend.One, BlendFunction.Min);
					break;
				case BlendMode.Mode10:
					state = MakeBlend(Blend.One, Blend.One, BlendFunction.Max);
					break;
				case BlendMode.Mode11:
					state = MakeBlend(Blend.InverseDestinationColor, Blend.Zero, BlendFunction.Add);
					break;
				case BlendMode.Mode12:
					state = MakeBlend(Blend.Zero, Blend.SourceColor, BlendFunction.Add);
					break;
				case BlendMode.Mode13:
					state = MakeBlend(Blend.Zero, Blend.InverseSourceColor, BlendFunction.Add);
					break;
				case BlendMode.Mode14:
					state = MakeBlend(Blend.Zero, Blend.SourceAlpha, BlendFunction.Add);
					break;
				case BlendMode.Mode15:
					state = MakeBlend(Blend.Zero, Blend.InverseSourceAlpha, BlendFunction.Add);
					break;
				case BlendMode.Mode16:
					state = MakeBlend(Blend.InverseDestinationColor, Blend.One, BlendFunction.Add);
					break;
				case BlendMode.Mode17:
					state = MakeBlend(Blend.DestinationAlpha, Blend.InverseDestinationAlpha, BlendFunction.Add);
					break;
				case BlendMode.Mode18:
					state = MakeBlend(Blend.InverseDestinationAlpha, Blend.DestinationAlpha, BlendFunction.Add);
					break;
				case BlendMode.Mode19:
					state = MakeBlend(Blend.SourceAlphaSaturation, Blend.One, BlendFunction.Add);
					break;
				default:
					state = BlendState.NonPremultiplied;
					break;
			}
			blendStates[mode] = state;
			return state;
		}

		private static BlendState MakeBlend(Blend source, Blend destination, BlendFunction function) {
			BlendState state = new BlendState();
			state.ColorSourceBlend = source;
			state.AlphaSourceBlend = source;
			state.ColorDestinationBlend = destination;
			state.AlphaDestinationBlend = destination;
			state.ColorBlendFunction = function;
			state.AlphaBlendFunction = function;
			return state;
		}

		#endregion Blending
		#region Depth, culling, lighting

		/// <summary>
		/// True when depth writes are on.
		/// </summary>
		public bool M() {
			return depthWrite;
		}

		public void C(bool write) {
			depthWrite = write;
		}

		/// <summary>
		/// Turns the depth test off; true when it was on, so RestoreDepth must follow.
		/// </summary>
		public bool DisableDepth(bool alsoWrites) {
			if (!depthTest && (!alsoWrites || !depthWrite)) {
				return false;
			}
			depthStack.Push(new bool[] { depthTest, depthWrite });
			depthTest = false;
			if (alsoWrites) {
				depthWrite = false;
			}
			return true;
		}

		public void RestoreDepth() {
			if (depthStack.Count == 0) {
				Log.OutOfOrder(null);
				return;
			}
			bool[] saved = depthStack.Pop();
			depthTest = saved[0];
			depthWrite = saved[1];
		}

		/// <summary>
		/// Settings for translucent quads over the scene: depth is read but only written when
		/// asked, and no face is culled. SetToPreShadeSettings puts the earlier state back.
		/// </summary>
		public void SetToShadeSettings(bool writeDepth = false) {
			if (!shadeSaved) {
				shadeDepth = new bool[] { depthTest, depthWrite };
				shadeCull = cullMode;
				shadeSaved = true;
			}
			depthWrite = writeDepth;
			cullMode = CullMode.None;
		}

		public void d(bool writeDepth) => SetToShadeSettings(writeDepth);

		public void SetToPreShadeSettings() {
			if (!shadeSaved) {
				return;
			}
			depthTest = shadeDepth[0];
			depthWrite = shadeDepth[1];
			cullMode = shadeCull;
			shadeSaved = false;
		}

		public void o() => SetToPreShadeSettings();

		/// <summary>
		/// True: clockwise triangles are the front and counter-clockwise ones are culled. False:
		/// nothing is culled.
		/// </summary>
		public void SetCullClockwise(bool clockwiseFront) {
			cullMode = clockwiseFront ? CullMode.ClockwiseFront : CullMode.None;
		}

		/// <summary>
		/// Turns culling off; true when it was on, so i() must follow.
		/// </summary>
		public bool j() {
			if (cullMode == CullMode.None) {
				return false;
			}
			savedCullMode = cullMode;
			cullMode = CullMode.None;
			return true;
		}

		public void i() {
			if (savedCullMode != null) {
				cullMode = savedCullMode.Value;
				savedCullMode = null;
			}
		}

		/// <summary>
		/// Sets lighting, remembering the earlier setting for RestoreLighting.
		/// </summary>
		public void SetLighting(bool on) {
			savedLighting = lighting;
			lighting = on;
		}

		public void RestoreLighting() {
			if (savedLighting != null) {
				lighting = savedLighting.Value;
				savedLighting = null;
			}
		}

		public void t() => RestoreLighting();

		/// <summary>
		/// True when lighting is on.
		/// </summary>
		public bool T() {
			return lighting;
		}

		/// <summary>
		/// Turns lighting off (RestoreLighting brings it back).
		/// </summary>
		public void U() {
			SetLighting(false);
		}

		/// <summary>
		/// Turns lighting off; true when it was on, so t() must follow.
		/// </summary>
		public bool V() {
			if (!lighting) {
				return false;
			}
			SetLighting(false);
			return true;
		}

		#endregion Depth, culling, lighting
		#region Matrices

		public void PushMatrix() {
			matrixStack.Push(world);
		}

		public void PopMatrix() {
			if (matrixStack.Count == 0) {
				Log.OutOfOrder(null);
				return;
			}
			world = matrixStack.Pop();
		}

		/// <summary>
		/// Applies matrix before the current world matrix.
		/// </summary>
		public void MultiplyMatrix(ref Matrix matrix) {
			world = matrix * world;
		}

		public void ResetMatrix() {
			world = Matrix.Identity;
		}

		public void an() => ResetMatrix();

		/// <summary>
		/// Sets the world matrix.
		/// </summary>
		public void B(ref Matrix matrix) {
			world = matrix;
		}

		/// <summary>
		/// Places what follows: rotation (radians about X, Y, Z) then a move to position, ahead of
		/// the world matrix.
		/// </summary>
		public void SetTransform(ref Vector3 position, ref Vector3 rotation) {
			objectTransform = Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);
		}

		public void ResetTransform() {
			objectTransform = Matrix.Identity;
		}

		/// <summary>
		/// Saves the transform and, with reset, clears it. False when a transform is already
		/// saved; only the call that returned true may ClearTransformSettings.
		/// </summary>
		public bool SaveCurrentTransform(bool reset) {
			if (savedTransform != null) {
				return false;
			}
			savedTransform = new Matrix[] { world, objectTransform };
			if (reset) {
				world = Matrix.Identity;
				objectTransform = Matrix.Identity;
			}
			return true;
		}

		public void ClearTransformSettings() {
			if (savedTransform == null) {
				return;
			}
			world = savedTransform[0];
			objectTransform = savedTransform[1];
			savedTransform = null;
		}

		/// <summary>
		/// Logical 640x480 layout (y down) to the -1..1 space (y up).
		/// </summary>
		private static Matrix LayoutProjection {
			get { return Matrix.CreateOrthographicOffCenter(0f, DisplayMetrics.LogicalWidth, DisplayMetrics.LogicalHeight, 0f, -1000f, 1000f); }
		}

		/// <summary>
		/// Puts the transforms into the effect for triangles given in the -1..1 space.
		/// </summary>
		public void E() {
			ApplyStates();
			nH.World = objectTransform * world;
			nH.View = Matrix.Identity;
			nH.Projection = Matrix.Identity;
			nH.LightingEnabled = false;
		}

		#endregion Matrices
		#region Viewport

		public Viewport GetViewport() {
			return device.Viewport;
		}

		public void SetViewport(ref Viewport viewport) {
			if (device == null) {
				return;
			}
			EndSpritesForStateChange();
			device.Viewport = viewport;
		}

		public void A(ref Viewport viewport) => SetViewport(ref viewport);

		/// <summary>
		/// Sets the viewport to a rectangle in pixels.
		/// </summary>
		public void SetViewport(ref Dimension area) {
			Viewport viewport = new Viewport((int)area.X, (int)area.Y, Math.Max(1, (int)area.W), Math.Max(1, (int)area.H));
			SetViewport(ref viewport);
		}

		/// <summary>
		/// Sets a viewport for 3D drawing, with the full depth range.
		/// </summary>
		public void SetViewport3D(ref Viewport viewport) {
			Viewport full = viewport;
			full.MinDepth = 0f;
			full.MaxDepth = 1f;
			SetViewport(ref full);
		}

		/// <summary>
		/// Back to the whole back buffer (or render target).
		/// </summary>
		public void RestoreViewport() {
			if (device == null) {
				return;
			}
			ISize size = game.Display != null ? game.Display.GetSize() : new ISize(device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight);
			Viewport viewport = new Viewport(0, 0, size.W, size.H);
			SetViewport(ref viewport);
		}

		public void aR() => RestoreViewport();

		/// <summary>
		/// The pixel viewport of a rectangle on the logical 640x480 layout.
		/// </summary>
		public static Viewport ToViewport(Dimension area) {
			Vector2 scale = current != null && current.game.Display != null ? current.game.Display.Scale : Vector2.One;
			return new Viewport((int)(area.X * scale.X), (int)(area.Y * scale.Y), Math.Max(1, (int)(area.W * scale.X)), Math.Max(1, (int)(area.H * scale.Y)));
		}

		public Viewport c(int x, int y, int width, int height) => ToViewport(new Dimension(x, y, width, height));

		/// <summary>
		/// Draws into a logical rectangle: the whole layout maps onto it until PopDrawArea.
		/// </summary>
		public void PushDrawArea(ref Dimension area) {
			drawAreas.Push(device.Viewport);
			Viewport viewport = ToViewport(area);
			SetViewport(ref viewport);
		}

		public void PopDrawArea() {
			if (drawAreas.Count == 0) {
				Log.OutOfOrder(null);
				return;
			}
			Viewport viewport = drawAreas.Pop();
			SetViewport(ref viewport);
		}

		/// <summary>
		/// False when screen points must be turned for the device orientation before they are
		/// unprojected (upside-down orientations).
		/// </summary>
		public bool aS() {
			GameContext.Orientation orientation = game.GetOrientation();
			return orientation != GameContext.Orientation.BAA && orientation != GameContext.Orientation.BAB;
		}

		/// <summary>
		/// Turns a screen point half a turn inside the viewport, for upside-down orientations.
		/// </summary>
		public Vector3 A(ref Viewport viewport, ref Vector3 point) {
			if (aS()) {
				return point;
			}
			return new Vector3(viewport.X * 2 + viewport.Width - point.X, viewport.Y * 2 + viewport.Height - point.Y, point.Z);
		}

		#endregion Viewport
		#region Render targets

		/// <summary>
		/// Draws into an off-screen target the size of the back buffer (made when needed, or
		/// always when create is set); true when this call switched to it.
		/// </summary>
		public bool BeginRenderTarget(bool create) {
			if (renderTargetActive || !IsDeviceReady()) {
				return false;
			}
			int width = device.PresentationParameters.BackBufferWidth;
			int height = device.PresentationParameters.BackBufferHeight;
			if (renderTarget == null || renderTarget.IsDisposed || renderTarget.Width != width || renderTarget.Height != height || (create && renderTarget.GraphicsDevice != device)) {
				if (renderTarget != null) {
					renderTarget.Dispose();
				}
				renderTarget = new RenderTarget2D(device, width, height, false, SurfaceFormat.Color, DepthFormat.Depth24, 0, RenderTargetUsage.PreserveContents);
			}
			EndSpritesForStateChange();
			device.SetRenderTarget(renderTarget);
			renderTargetActive = true;
			return true;
		}

		/// <summary>
		/// Clears the current target to transparent black.
		/// </summary>
		public void Clear() {
			if (device == null) {
				return;
			}
			EndSpritesForStateChange();
			device.Clear(Color.Transparent);
		}

		public void EndRenderTarget() {
			if (!renderTargetActive) {
				return;
			}
			EndSpritesForStateChange();
			device.SetRenderTarget(null);
			renderTargetActive = false;
			RestoreViewport();
		}

		/// <summary>
		/// Draws the off-screen target over the whole screen.
		/// </summary>
		public void DrawRenderTarget() {
			if (renderTarget == null || renderTarget.IsDisposed || renderTargetActive) {
				return;
			}
			bool wasActive = SuspendBatch();
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone);
			spriteBatch.Draw(renderTarget, new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
			spriteBatch.End();
			if (wasActive) {
				ResumeBatch();
			}
		}

		#endregion Render targets
		#region Sprite batch

		/// <summary>
		/// The shared sprite batch, in pixels; text draws into it between BeginSprites and
		/// EndSprites.
		/// </summary>
		public SpriteBatch GetSpriteBatch() {
			return spriteBatch;
		}

		/// <summary>
		/// Opens the shared sprite batch; false when it was open already.
		/// </summary>
		public bool BeginSprites() {
			if (spritesActive || !IsDeviceReady()) {
				return false;
			}
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone);
			spritesActive = true;
			return true;
		}

		public void EndSprites() {
			if (!spritesActive) {
				return;
			}
			spritesActive = false;
			spriteBatch.End();
		}

		public bool AreSpritesActive() {
			return spritesActive;
		}

		/// <summary>
		/// Draws what the shared sprite batch holds so far and keeps it open.
		/// </summary>
		public void FlushSprites() {
			if (!spritesActive) {
				return;
			}
			spriteBatch.End();
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone);
		}

		public void L() => FlushSprites();

		/// <summary>
		/// Pauses the shared sprite batch so something else can draw on its own; true when it was
		/// open, and then ResumeBatch must follow. A viewport or target change draws what it held.
		/// </summary>
		public bool SuspendBatch() {
			if (!spritesActive) {
				return false;
			}
			EndSprites();
			spritesSuspended = true;
			return true;
		}

		/// <summary>
		/// Pauses the shared sprite batch; with overlay set the world transform is also cleared.
		/// True when aK() must follow to put either back.
		/// </summary>
		public bool g(bool overlay) {
			bool savedWorld = false;
			if (overlay && suspendedTransform == null) {
				suspendedTransform = new Matrix[] { world, objectTransform };
				suspendedCamera = Camera;
				world = Matrix.Identity;
				objectTransform = Matrix.Identity;
				Camera = null;
				savedWorld = true;
			}
			bool paused = SuspendBatch();
			return paused || savedWorld;
		}

		public bool G(bool overlay) => g(overlay);
		public bool f(bool overlay) => g(overlay);

		public void ResumeBatch() {
			if (suspendedTransform != null) {
				world = suspendedTransform[0];
				objectTransform = suspendedTransform[1];
				suspendedTransform = null;
				Camera = suspendedCamera;
			}
			if (spritesSuspended) {
				spritesSuspended = false;
				BeginSprites();
			}
		}

		public void aK() => ResumeBatch();

		private void EndSpritesForStateChange() {
			if (spritesActive) {
				FlushSprites();
			}
		}

		#endregion Sprite batch
		#region Drawing

		/// <summary>
		/// Binds a texture to the effect for the next triangles.
		/// </summary>
		public void A(Texture2D texture) {
			nH.Texture = texture;
			nH.TextureEnabled = texture != null;
		}

		/// <summary>
		/// Unbinds the texture.
		/// </summary>
		public void d() {
			nH.Texture = null;
			nH.TextureEnabled = false;
		}

		/// <summary>
		/// Draws quads given on the logical layout, with the current blend, depth, culling,
		/// lighting and transform.
		/// </summary>
		internal void DrawQuads(FullVertexData[] vertices, int[] indices, int quadCount, Texture2D texture) {
			if (quadCount <= 0 || !IsDeviceReady()) {
				return;
			}
			ApplyStates();
			nH.World = Matrix.Identity;
			nH.View = Matrix.Identity;
			nH.Projection = Camera.HasValue ? objectTransform * world * Camera.Value : objectTransform * LayoutProjection * world;
			nH.VertexColorEnabled = true;
			A(texture);
			nH.LightingEnabled = lighting;
			if (lighting) {
				nH.EnableDefaultLighting();
			}
			foreach (EffectPass pass in nH.CurrentTechnique.Passes) {
				pass.Apply();
				device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, quadCount * 4, indices, 0, quadCount * 2);
			}
			d();
			nH.LightingEnabled = false;
		}

		/// <summary>
		/// Sets the device states for quads and triangles; text queued in the shared sprite batch
		/// is drawn first, so what was drawn earlier stays underneath.
		/// </summary>
		private void ApplyStates() {
			EndSpritesForStateChange();
			device.BlendState = GetBlendState(blendMode);
			device.DepthStencilState = GetDepthState();
			device.RasterizerState = cullMode == CullMode.ClockwiseFront ? RasterizerState.CullCounterClockwise : RasterizerState.CullNone;
			device.SamplerStates[0] = SamplerState.LinearClamp;
		}

		private DepthStencilState GetDepthState() {
			if (!depthTest) {
				return DepthStencilState.None;
			}
			return depthWrite ? DepthStencilState.Default : DepthStencilState.DepthRead;
		}

		#endregion Drawing
	}
}
