/*
 * A menu item that draws itself either as a header strip over a body box or as a single plain box,
 * and can add a small labelled button at the top-right of its title strip once a handler is
 * attached. UpdateHover works out whether the pointer is inside the button's strip and stores it
 * in pointerOver. Update uses that flag for the highlight, and HandleClick uses it to decide
 * whether a press fires. For both clicks and the Activate key, a context handler takes precedence
 * over a plain click handler. ResetState clears the handlers and the hover flag.
 */
using App.Pictures;
using Common;
using Engine;
using Tutorials;

namespace App.CameraWindows
{
	public class ButtonControl : MenuItem
	{
		private BoardView boardView;

		/// <summary>
		/// Set by either handler setter. It gates the button's drawing and its hover tracking.
		/// </summary>
		private bool hasButton;

		private MenuItem.ContextClickHandler contextHandler;

		private MenuItem.ClickHandler clickHandler;

		private bool handlesKeys;

		private bool pointerOver;

		private LocalizedText buttonText;

		internal override bool IsFocusable()
		{
			return false;
		}

		public ButtonControl(WindowInput input, string id, ButtonGroup group, string text, string tooltip, float x, float y, float width, float height) : base(input, id, group, MenuItem.MenuItemKind.Button, text, tooltip, x, y, width, height)
		{
			this.boardView = input.Context.GetBoardView();
			this.ResetState();
		}

		~ButtonControl()
		{
			this.ResetState();
		}

		public override void ResetState()
		{
			base.GetItemMetrics();
			this.hasButton = false;
			this.clickHandler = null;
			this.contextHandler = null;
			this.handlesKeys = false;
			this.pointerOver = false;
		}

		/// <summary>
		/// Attaches the plain handler and the "X" label drawn inside the button. handleKeys lets
		/// the Activate key fire it, and NeedsRefresh asks for a redraw.
		/// </summary>
		public void SetHandler(MenuItem.ClickHandler handler, bool handleKeys)
		{
			this.hasButton = true;
			this.buttonText = new LocalizedText("X");
			this.clickHandler = handler;
			this.handlesKeys = handleKeys;
			this.NeedsRefresh = true;
		}

		/// <summary>
		/// If both kinds are set, this handler wins in HandleClick and HandleKey.
		/// </summary>
		public void SetContextHandler(MenuItem.ContextClickHandler handler, bool handleKeys)
		{
			this.hasButton = true;
			this.contextHandler = handler;
			this.handlesKeys = handleKeys;
			this.NeedsRefresh = true;
		}

		internal override void ClearPointerOver()
		{
			this.pointerOver = false;
		}

		internal override void Update()
		{
			if (this.Screen == null || this.Screen.Painter == null)
			{
				return;
			}
			WindowInput.ItemMetrics metrics = base.GetItemMetrics();
			// Title strip height in screen units. For example, TitleHeight 20 at board scale 1.5
			// gives 30, which is used for the header box, the button and the hover area.
			float num = metrics.TitleHeight * this.boardView.Scale;
			if (!base.CanDraw())
			{
				return;
			}
			ColourRGBA? value;
			if (this.HasTint)
			{
				value = new ColourRGBA?(this.Tint);
			}
			else
			{
				value = null;
			}
			if (base.HasHeader())
			{
				float w = this.Bounds.W;
				base.FlushLayout();
				this.Screen.Painter.DrawBox(this.Screen.Painter.GetStyle(Renderer.ItemCheckState.Header), Renderer.ItemState.Normal, this.Bounds.X, this.Bounds.Y, w, num, value);
				this.Screen.Painter.DrawBox(this.Screen.Painter.GetStyle(Renderer.ItemCheckState.Body), Renderer.ItemState.Normal, this.Bounds.X, this.Bounds.Y + num, this.Bounds.W, this.Bounds.H - num, value);
				// Bounds.H is shrunk to the title height while the layer and frame are drawn, so
				// they cover only the header strip. It is then restored so layout and hit tests
				// see the full height.
				float h = this.Bounds.H;
				this.Bounds.H = num;
				base.SubmitDraw();
				base.DrawImageLayer();
				base.DrawFrame();
				this.Bounds.H = h;
			}
			else
			{
				base.FlushLayout();
				this.DrawStateAt(Renderer.ItemState.Normal, this.Bounds.X, this.Bounds.Y, this.Bounds.W, this.Bounds.H);
				base.SubmitDraw();
			}
			if (this.hasButton && this.Container != null)
			{
				// Button left edge: right edge minus button size minus margin. For example, X 100,
				// W 200, size 16 and margin 4 give 280.
				float num2 = this.Bounds.X + this.Bounds.W - metrics.ButtonSize - metrics.ButtonMargin;
				// Button height is the title height minus the inset at top and bottom, for example
				// 30 - 3 - 3 = 24. When the title is shorter than both insets, the button is not
				// drawn.
				float num3 = num - metrics.ButtonInset - metrics.ButtonInset;
				if (num3 >= 0f)
				{
					Renderer.ItemState type;
					if (this.pointerOver)
					{
						type = Renderer.ItemState.Highlighted;
					}
					else
					{
						type = Renderer.ItemState.Normal;
					}
					this.Screen.Painter.DrawBox(this.Screen.Painter.GetStyle(Renderer.ItemCheckState.Button), type, num2, this.Bounds.Y + metrics.ButtonInset, metrics.ButtonSize, num3, value);
					if (!base.HasHeader())
					{
						base.DrawImageLayer();
					}
					// The label is centred in the button rectangle and clipped to the container's
					// clip rectangle.
					this.Screen.DrawText(this.ImageIndex, FontFace.Alignment.Centre, 0f, num2, this.Bounds.Y + metrics.ButtonInset, metrics.ButtonSize, num3, new Dimension?(this.Container.ClipRect), this.buttonText, true, true, false);
				}
			}
			base.RefreshLayout();
		}

		internal override bool HandleClick(sbyte button, bool released, byte clicks, bool repeated)
		{
			// The three-argument overload must accept the click first. A press then fires only
			// while the pointer is over the button, as recorded by UpdateHover.
			if (!this.HandleClick(button, released, clicks))
			{
				return false;
			}
			if (!this.pointerOver)
			{
				return false;
			}
			// Other mouse buttons and releases are consumed without firing, so a handler runs
			// once, on the press of button 0.
			if (button != 0)
			{
				return true;
			}
			if (released)
			{
				return true;
			}
			if (this.contextHandler != null)
			{
				MenuItem.ChangeRecord record = base.CreateChangeRecord();
				this.contextHandler(this.Screen, record, 0, 0);
			}
			else if (this.clickHandler != null)
			{
				this.clickHandler();
			}
			return true;
		}

		internal override void OnDeactivate()
		{
		}

		/// <summary>
		/// The hover area spans the full title height from Bounds.Y, including the insets above and
		/// below the drawn button. The method always returns false, so hovering here never reports
		/// itself as handled.
		/// </summary>
		internal override bool UpdateHover()
		{
			if (!base.CanHover())
			{
				return false;
			}
			if (!this.hasButton)
			{
				return false;
			}
			if (this.Container == null)
			{
				return false;
			}
			if (this.Screen == null)
			{
				return false;
			}
			WindowInput.ItemMetrics metrics = base.GetItemMetrics();
			float num = metrics.TitleHeight * this.boardView.Scale;
			Dimension dimension = new Dimension(this.Bounds.X + this.Bounds.W - metrics.ButtonSize - metrics.ButtonMargin, this.Bounds.Y, metrics.ButtonSize, num);
			this.pointerOver = this.Screen.IsPointerIn(ref dimension, null);
			return false;
		}

		internal override bool HandleKey(InputCommand command)
		{
			if (!base.CanHandleInput())
			{
				return false;
			}
			// Activate fires the handler only when a setter enabled key handling. It then passes
			// true to the overload, otherwise false.
			if (command == InputCommand.Activate && this.handlesKeys)
			{
				if (this.contextHandler != null)
				{
					MenuItem.ChangeRecord record = base.CreateChangeRecord();
					this.contextHandler(this.Screen, record, 0, 0);
				}
				else if (this.clickHandler != null)
				{
					this.clickHandler();
				}
				return this.HandleKey(command, true);
			}
			return this.HandleKey(command, false);
		}

		internal override void Engage()
		{
			base.Engage();
		}

		internal override void Disengage()
		{
			base.Disengage();
		}
	}
}
