using System;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Common {
	/// <summary>
	/// Sizes and scales of the screen. The game lays everything out on a 640x480 logical screen;
	/// Scale turns those units into back-buffer pixels.
	/// </summary>
	public class DisplayMetrics {
		public const int LogicalWidth = 640;
		public const int LogicalHeight = 480;

		private readonly GameContext game;

		/// <summary>
		/// Extra factor on text sizes; 1 on every platform this build runs on.
		/// </summary>
		public Vector2 FontScale = Vector2.One;

		public void A(ref Vector2 textScale) => textScale *= FontScale;

		public DisplayMetrics(GameContext game) {
			this.game = game;
		}

		/// <summary>
		/// Back-buffer size in pixels.
		/// </summary>
		public ISize GetSize() {
			GraphicsDevice device = game.GraphicsDevice;
			if (device == null) {
				return new ISize(LogicalWidth, LogicalHeight);
			}
			return new ISize(device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight);
		}

		public ISize A() => GetSize();

		/// <summary>
		/// Size of the logical screen everything is laid out on.
		/// </summary>
		public ISize GetLogicalSize() {
			return new ISize(LogicalWidth, LogicalHeight);
		}

		public ISize a() => GetLogicalSize();
		public ISize GetBounds() => GetLogicalSize();

		/// <summary>
		/// Pixels per logical unit on each axis.
		/// </summary>
		public Vector2 Scale {
			get {
				ISize size = GetSize();
				return new Vector2(size.W / (float)LogicalWidth, size.H / (float)LogicalHeight);
			}
		}

		public float ScaleY => Scale.Y;

		/// <summary>
		/// The logical screen relative to the 640x480 design, used to map the -1..1 space onto
		/// it (half-extents B().X * 320 by B().Y * 240).
		/// </summary>
		public Vector2 B() {
			ISize logical = GetLogicalSize();
			return new Vector2(logical.W / 640f, logical.H / 480f);
		}

		/// <summary>
		/// Multipliers that take the stretch out of a non-4:3 screen: the axis with the larger
		/// scale is brought down to the smaller one, so text and shapes keep their proportions.
		/// </summary>
		public float AspectX {
			get {
				Vector2 scale = Scale;
				return Math.Min(scale.X, scale.Y) / scale.X;
			}
		}

		public float AspectY {
			get {
				Vector2 scale = Scale;
				return Math.Min(scale.X, scale.Y) / scale.Y;
			}
		}

		public float XAdjustment => AspectX;
		public float YAdjustment => AspectY;

		/// <summary>
		/// Logical width that looks as wide on screen as one logical unit of height (1 at 4:3).
		/// </summary>
		public float tQ {
			get {
				Vector2 scale = Scale;
				return scale.Y / scale.X;
			}
		}

		/// <summary>
		/// Logical height that looks as tall on screen as one logical unit of width.
		/// </summary>
		public float tq {
			get {
				Vector2 scale = Scale;
				return scale.X / scale.Y;
			}
		}

		/// <summary>
		/// Height factor for screens wider than 4:3, at most 1 (full scale).
		/// </summary>
		public float tr {
			get { return Math.Min(1f, tQ); }
		}

		/// <summary>
		/// Width over height of the back buffer.
		/// </summary>
		public float ts {
			get {
				ISize size = GetSize();
				return size.W / (float)size.H;
			}
		}

		/// <summary>
		/// Logical units the screen has beyond the 4:3 layout: X on a wider screen, Y on a taller
		/// one.
		/// </summary>
		public Vector2 tp {
			get {
				ISize size = GetSize();
				float extraWidth = size.W * (float)LogicalHeight / size.H - LogicalWidth;
				float extraHeight = size.H * (float)LogicalWidth / size.W - LogicalHeight;
				return new Vector2(Math.Max(0f, extraWidth), Math.Max(0f, extraHeight));
			}
		}

		/// <summary>
		/// The pointer in logical units.
		/// </summary>
		public Vector2 c() {
			return game.MouseInput.GetPosition() / Scale;
		}

		/// <summary>
		/// Moves the pointer to a logical position.
		/// </summary>
		public void B(ref Vector2 position) {
			Vector2 pixels = position * Scale;
			game.MouseInput.SetPosition(ref pixels);
		}
	}

	/// <summary>
	/// The system mouse in back-buffer pixels. Moves asked for during a frame take effect when
	/// the frame has been drawn (J), so one frame sees one pointer position.
	/// </summary>
	public class MouseInput {
		public const int ButtonCount = 3;

		private readonly GameContext game;
		private MouseState state;
		private MouseState previousState;
		private Vector2? pendingPosition;

		public MouseInput(GameContext game) {
			this.game = game;
			state = Mouse.GetState();
			previousState = state;
		}

		/// <summary>
		/// Takes this frame's mouse state; the last one becomes the previous state.
		/// </summary>
		public void Read() {
			previousState = state;
			state = Mouse.GetState();
		}

		public bool HasMoved() {
			return state.X != previousState.X || state.Y != previousState.Y;
		}

		/// <summary>
		/// Wheel steps turned since the last frame, positive away from the user.
		/// </summary>
		public float GetWheelSteps() {
			return (state.ScrollWheelValue - previousState.ScrollWheelValue) / 120f;
		}

		/// <summary>
		/// Button 0 is left, 1 right, 2 middle.
		/// </summary>
		public bool IsDown(sbyte button) {
			return GetButton(state, button) == ButtonState.Pressed;
		}

		public bool HasChanged(sbyte button) {
			return GetButton(state, button) != GetButton(previousState, button);
		}

		private static ButtonState GetButton(MouseState mouse, sbyte button) {
			switch (button) {
				case 0:
					return mouse.LeftButton;
				case 1:
					return mouse.RightButton;
				case 2:
					return mouse.MiddleButton;
			}
			return ButtonState.Released;
		}

		public Vector2 GetPosition() {
			if (pendingPosition != null) {
				return pendingPosition.Value;
			}
			return new Vector2(state.X, state.Y);
		}

		public void SetPosition(ref Vector2 position) {
			pendingPosition = position;
		}

		/// <summary>
		/// After a drawn frame: carries out a pending pointer move.
		/// </summary>
		public void J() {
			if (pendingPosition == null) {
				return;
			}
			Vector2 position = pendingPosition.Value;
			pendingPosition = null;
			if (!game.IsActive) {
				return;
			}
			Mouse.SetPosition((int)position.X, (int)position.Y);
		}
	}
}
