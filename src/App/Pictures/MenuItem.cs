/*
 * Runs the per-frame layout, drawing and scissor work for a menu item, and keeps its checkbox and
 * list-selector state, branching throughout on Kind. A frame starts with TryActivate or
 * ApplyLayout, which lets the screen rewrite Bounds. Update then applies an optional bounce
 * deformation and calls CanDraw, which may set a scissor rectangle through SubmitDraw. It draws
 * the background with DrawByKind and the foreground with DrawContent, invokes OnActivate, releases
 * the scissor through RefreshLayout and FlushLayout, and restores the pre-bounce bounds and scale.
 * Checkbox changes go through SetChecked, which writes any bound holder before notifying; list
 * selectors keep their entries, index and arrow flags in Choices.
 */
namespace App.Pictures
{
	using System;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;
	using Tutorials;

	public partial class MenuItem
	{
		/// Returns false if we should not render.
		internal virtual bool TryActivate()
		{
			// Returns false at once when aQ() fails. Layout runs before the kind handlers so they
			// see this frame's Bounds. Kinds BEA, BEC and BEd return their handler's result; every
			// other kind reports true only when DrawPictureIfTinted succeeds.
			if (!this.aQ()) return false;

			ApplyLayout();

			if (Kind == MenuItemKind.BEA) return CD();
			if (Kind == MenuItemKind.BEC) return BV();
			if (Kind == MenuItemKind.BEd) return ApplyInertia();

			if (DrawPictureIfTinted()) return true;

			return false;
		}


		/// <summary>
		/// Empty here; overrides can put their own reset work in this virtual hook.
		/// </summary>
		internal virtual void OnReset()
		{
		}


		/// Call this before doing anything else when starting the rendering process for frame.
		internal void ApplyLayout()
		{
			// Only an engaged item that CanShow accepts is laid out; otherwise Bounds keeps last
			// frame's values. Screen.A takes Bounds by ref and may rewrite it in place.
			if (!IsEngaged) return;
			if (!CanShow()) return;

			// Calculate scaling for this object and position.
			Screen.A(this, ref Bounds);
		}


		//===================
		// Checks rendering.
		//===================

		/// Returns false if there's something wrong and we should not render at all.
		protected bool CanDraw()
		{
			// The checks run in a fixed order: enabled, then the zero-tint skip, then SubmitDraw.
			// SubmitDraw comes last because it may set a scissor rectangle, so a scissor is only
			// set once the cheaper checks have passed, and RefreshLayout must follow the drawing.
			if (!IsEnabled()) return false;
			// Skip invisible objects.
			if (HasTint && Tint.bvy == 0) return false;
			if (!SubmitDraw()) return false;
			return true;
		}
		/// This should be called at the end of rendering if you call CanDraw().
		protected void RefreshLayout()
		{
			// Only forwards to FlushLayout, which applies the same Bdz, D() and ClipBounds guards
			// that SubmitDraw used.
			FlushLayout();
		}


		/// Objects with animations must call this first before doing anything else.
		internal virtual void Update()
		{
			// Items without IsUpdating draw nothing here at all, not just skip the bounce.
			if (!IsUpdating) return; // No animations.

			// Boing.
			if (Screen.F() && BounceAmount > 0)
			{
				float amount; // How much to scale, 0 .. 1
				// amount follows a half sine over BounceAmount: at 0.2 it is sin(0.3π) ≈ 0.81, it
				// peaks at 1/3, and from 2/3 upward the clamp to 1 gives sin(π), so the swell is
				// essentially zero.
				amount = BounceAmount * 1.5f;
				if (amount > 1)
				{
					amount = 1;
				}
				amount = (float)Math.Sin(amount * Math.PI);
				float wave;
				// wave oscillates nine half-periods per unit of BounceAmount, which gives the
				// wobble on top of the swell.
				wave = BounceAmount * 9.0f;
				float fade; // Fade
				fade = 1.0f;
				// fade is 1 up to wave 3, 0.2 for wave in (3, 6], and 0.5 above 6.
				if (wave > 6)
				{
					fade = 0.5f;
				}
				else if (wave > 3)
				{
					fade = 0.2f;
				}
				wave = (float)Math.Sin(wave * Math.PI) * fade;
				// Worked case with BounceAmount 0.1 and BounceScale 1: amount = sin(0.15π) ≈
				// 0.454, wave = sin(0.9π) ≈ 0.309 with fade 1, so the final amount is about 0.140.
				amount *= wave;
				amount *= BounceScale;

				// Bounds, ClipBounds and scale are saved before they are deformed and restored at
				// the end of the frame or on an early return. Without this, each frame's
				// deformation would build on the last.
				SavedBounds.A(ref Bounds);
				SavedLayoutBounds.A(ref ClipBounds);
				SavedScale = new Vector2(ScaleX, ScaleY);
				// The left edge moves out by shiftX and the width grows by twice that, so the
				// rectangle widens evenly about its centre. With amount 0.14 and W 100 that is
				// 0.56 on each side.
				float shiftX = amount * Bounds.W * 0.04f * 1.0f;
				float growX = shiftX * 2;
				Bounds.X -= shiftX;
				Bounds.W += growX;
				ClipBounds.X -= shiftX;
				ClipBounds.W += growX;
				// shiftY is negated, so a positive amount shrinks the height evenly about the
				// centre while the width grows: a squash against the horizontal stretch.
				float shiftY = -amount * Bounds.H * 0.04f * 1.0f;
				float growY = shiftY * 2;
				Bounds.Y -= shiftY;
				Bounds.H += growY;
				ClipBounds.Y -= shiftY;
				ClipBounds.H += growY;

				// The draw scale follows the same squash: per unit of amount, X grows by 5% and Y
				// shrinks by 6%.
				float stretchX = 1.0f + (amount * 0.05f);
				ScaleX *= stretchX;
				float stretchY = 1.0f - (amount * 0.06f);
				ScaleY *= stretchY;
			}

			// When drawing is refused, the bounce changes are undone here before returning, so the
			// stored layout is not left deformed.
			if (!CanDraw())
			{
				if (Screen.F() && BounceAmount > 0)
				{
					Bounds.A(ref SavedBounds);
					ClipBounds.A(ref SavedLayoutBounds);
					ScaleX = SavedScale.X;
					ScaleY = SavedScale.Y;
				}
				return;
			}

			Renderer.ItemState state; // Current frame state.
			// The state is chosen once and the same value goes to the background, the content and
			// the callback.
			state = GetDisplayState();

			// The background is drawn before the content so that text and custom contents land on
			// top of it.
			DrawByKind(state); // Render background.
			DrawContent(state); // Render text, custom contents.

			// Call external function.
			if (OnActivate != null)
			{
				// Kind BEd never gets OnActivate here. The callback receives Bounds by ref, so it
				// may change it for the rest of this frame.
				if (Kind != MenuItemKind.BEd)
				{
					OnActivate.Invoke(this, ref Bounds, state, ActivationData);
				}
			}

			// The scissor is released before the bounds are restored, so FlushLayout checks the
			// still-deformed ClipBounds.H.
			RefreshLayout();

			if (Screen.F() && BounceAmount > 0)
			{
				Bounds.A(ref SavedBounds);
				ClipBounds.A(ref SavedLayoutBounds);
				ScaleX = SavedScale.X;
				ScaleY = SavedScale.Y;
			}
		}


		/// Like Update() but without the bounce and clipping.
		internal virtual void Tick()
		{
			// Same drawing order as Update, but with no bounce and no CanDraw, so no scissor is
			// set or released here.
			if (!IsUpdating) return; // No animations.

			Renderer.ItemState state; // Current frame state.
			state = GetDisplayState();

			DrawByKind(state); // Render background.
			DrawContent(state); // Render text, custom contents.

			// Call external function.
			if (OnActivate != null)
			{
				if (Kind != MenuItemKind.BEd)
				{
					OnActivate.Invoke(this, ref Bounds, state, ActivationData);
				}
			}
		}


		/// Update on change.
		internal virtual void DrawByKind(Renderer.ItemState state)
		{
			// BEC, BED and BEd use their own background renderers and skip the common frame. Every
			// other kind draws the state frame in Bounds, then a kind extra (the checkbox glyph
			// for BEc, Draw for BEe), and then DrawPicture.
			if (Kind == MenuItemKind.BEC) { E(state); return; }

			if (Kind == MenuItemKind.BED) { c(state); return; }
			if (Kind == MenuItemKind.BEd) { F(state); return; }
			
			DrawInBounds(state);
			if (Kind == MenuItemKind.BEc) DrawCheckBox(state);
			if (Kind == MenuItemKind.BEe) Draw(state);
			DrawPicture();
		}


		/// Select proper frame state. These can be overriden.
		protected Renderer.ItemState GetDisplayState()
		{
			// An override whose integer value is negative is ignored, and the state is worked out
			// from the flags instead.
			if (StateOverride.HasValue) // Check overrides first.
			{
				if ((int)StateOverride.Value >= 0)
				{
					return StateOverride.Value;
				}
			}

			// The checks run in priority order, so an item that is both pressed and engaged gets
			// BKk, because pressed is checked before engaged.
			if (!IsShown) return Renderer.ItemState.BKL;
			if (IsPressed) return Renderer.ItemState.BKk;
			if (IsEngaged) return Renderer.ItemState.BKK;
			return Renderer.ItemState.BKj;
		}


		/// A more advanced function that can be used to change the rectangle.
		protected void DrawStateAt(Renderer.ItemState state, Engine.Dimension rect)
		{
			// Without a screen or its wH renderer, nothing is drawn and no error is logged.
			if (Screen == null) return;
			if (Screen.wH == null) return;

			// Check if we should use a border.
			if (UsesStateStyles)
			{
				WindowInput.StateStyle style; // Border state.
				// The style table is indexed by the state's integer value, so every state must
				// have an entry in BIU.
				style = StateStyles.BIU[(int)state];

				// Check if borders exist for the wanted state, if not, use normal state.
				if (StringUtil.A(style.BIo) && style.BIt == null)
				{
					style = StateStyles.BIU[0];
				}

				// Set border state and override colour if desired.
				if (StringUtil.a(style.BIo))
				{
					// In both branches, an override colour beats the tint, and either one is
					// multiplied channel by channel into the style's own colour components before
					// being passed to BIt.
					if (style.BIt != null)
					{
						style.BIt.A(ref rect);

						if (HasOverrideColour)
						{
							style.BIt.A(style.BIP, style.BIp, style.BIQ, style.BIq, style.BIr * OverrideColour.R, style.BIS * OverrideColour.G, style.BIs * OverrideColour.bvx, style.BIT * OverrideColour.bvy, true);
						}
						else if (HasTint)
						{
							style.BIt.A(style.BIP, style.BIp, style.BIQ, style.BIq, style.BIr * Tint.R, style.BIS * Tint.G, style.BIs * Tint.bvx, style.BIT * Tint.bvy, true);
						}
						else
						{
							style.BIt.A(style.BIP, style.BIp, style.BIQ, style.BIq, style.BIr, style.BIS, style.BIs, style.BIT, true);
						}
					}
				}
				else // Old way.
				{
					if (style.BIt != null)
					{
						style.BIt.A(ref rect);
						if (HasOverrideColour)
						{
							style.BIt.A(style.BIP, style.BIp, style.BIQ, style.BIq, style.BIr * OverrideColour.R, style.BIS * OverrideColour.G, style.BIs * OverrideColour.bvx, style.BIT * OverrideColour.bvy, true);
						}
						else if (HasTint)
						{
							style.BIt.A(style.BIP, style.BIp, style.BIQ, style.BIq, style.BIr * Tint.R, style.BIS * Tint.G, style.BIs * Tint.bvx, style.BIT * Tint.bvy, true);
						}
						else
						{
							style.BIt.A(style.BIP, style.BIp, style.BIQ, style.BIq, style.BIr, style.BIS, style.BIs, style.BIT, true);
						}
					}
				}
			}
			else
			{
				// Without state styles, the primary layer is drawn through wH using the same
				// precedence: override colour, then tint, then no colour.
				if (HasOverrideColour)
				{
					Screen.wH.A(PrimaryLayer, state, rect, OverrideColour);
				}
				else if (HasTint)
				{
					Screen.wH.A(PrimaryLayer, state, rect, Tint);
				}
				else
				{
					Screen.wH.A(PrimaryLayer, state, rect, null);
				}
			}

			// A second layer is drawn over the first only when its index is not negative, with the
			// same colour precedence.
			if (SecondaryLayer >= 0)
			{
				if (HasOverrideColour)
				{
					Screen.wH.A(SecondaryLayer, state, rect, OverrideColour);
				}
				else if (HasTint)
				{
					Screen.wH.A(SecondaryLayer, state, rect, Tint);
				}
				else
				{
					Screen.wH.A(SecondaryLayer, state, rect, null);
				}
			}
		}


		protected void DrawStateAt(Renderer.ItemState state, float x, float y, float width, float height)
		{
			DrawStateAt(state, new Dimension(x, y, width, height));
		}


		protected void DrawInBounds(Renderer.ItemState state)
		{
			// On mobile, the state that GetDisplayState gives an engaged item is drawn as the
			// plain BKj state instead.
			if (Platform2.IsMobileDetected() && state == Renderer.ItemState.BKK)
			{
				DrawStateAt(Renderer.ItemState.BKj, Bounds);
				return;
			}
			DrawStateAt(state, Bounds);
		}


		/// Custom contents rendering.
		internal virtual void DrawContent(Renderer.ItemState state)
		{
			// The font's colour and size are set first so that every kind-specific content
			// renderer below draws with them. Kinds without a handler fall through to DrawBody.
			DrawImageLayer(); // Set alpha.
			
			if (Kind == MenuItemKind.BEC) { BW(); return; }
			if (Kind == MenuItemKind.BEc) { DrawAligned(state); return; }
			if (Kind == MenuItemKind.BED) { BH(); return; }
			if (Kind == MenuItemKind.BEd) { DrawItems(); return; }
			if (Kind == MenuItemKind.BEA) { CF(); return; }

			DrawBody();
		}


		protected void DrawBody()
		{
			// UsesText items draw Texts[0] once within Bounds; every other item goes through
			// DrawFrame.
			if (UsesText)
			{
				DrawSingleText();
			}
			else
			{
				DrawFrame();
			}
		}


		protected void DrawFrame()
		{
			WindowInput.ItemMetrics metrics = GetItemMetrics(); // Multimonitor.
			// In sliced mode 1, one entry from Localizer.D(SourceId) is drawn with Bounds by ref.
			// In mode 2, entries 0 and 1 are drawn mirrored above and below. Any other mode draws
			// nothing but still returns.
			if (this.IsSliced)
			{
				if (SliceMode == 1)
				{
					Dimension? clip = null;
					Screen.A(ImageIndex, Alignment, TextScale, ref Bounds, ref clip, Localizer.D(SourceId), Container.IsCollapsed(), true, ShowsShadow);
				}
				else if (SliceMode == 2)
				{
					// top, OR bottom,
					float offset;
					// The vertical offset is BHU times ScaleY, further multiplied by BHs.Y only
					// when that is positive. With BHU 10, ScaleY 1.5 and BHs.Y 2, the first line
					// is at Y−30 and the second at Y+30.
					if (metrics.BHs.Y > 0)
					{
						offset = -metrics.BHU * ScaleY * metrics.BHs.Y;
					}
					else
					{
						offset = -metrics.BHU * ScaleY;
					}
					Screen.A(ImageIndex, Alignment, TextScale, Bounds.X, Bounds.Y + offset, Bounds.W, Bounds.H, null, Localizer.a(SourceId, 0), Container.IsCollapsed(), true, ShowsShadow);
					offset = -offset;
					Screen.A(ImageIndex, Alignment, TextScale, Bounds.X, Bounds.Y + offset, Bounds.W, Bounds.H, null, Localizer.a(SourceId, 1), Container.IsCollapsed(), true, ShowsShadow);
				}
				return;
			}
			// Texts[0] must be valid to draw anything. A second line is drawn only when A(1) also
			// holds, and then the two lines are split with the same offset rule as above.
			if (!A(0)) return; // No valid text buffer.
			if (!A(1))
			{
				Dimension? clip = null;
				// With no Container, true is passed in the collapsed position.
				Screen.A(ImageIndex, Alignment, TextScale, ref Bounds, ref clip, Texts[0], Container != null ? Container.IsCollapsed() : true, true, ShowsShadow); // Use main.
			}
			else
			{
				// Two.
				float offset;
				if (metrics.BHs.Y > 0)
				{
					offset = -metrics.BHU * ScaleY * metrics.BHs.Y;
				}
				else
				{
					offset = -metrics.BHU * ScaleY;
				}
				Screen.A(ImageIndex, Alignment, TextScale, Bounds.X, Bounds.Y + offset, Bounds.W, Bounds.H, null, Texts[0], Container != null ? Container.IsCollapsed() : true, true, ShowsShadow);
				offset = -offset;
				Screen.A(ImageIndex, Alignment, TextScale, Bounds.X, Bounds.Y + offset, Bounds.W, Bounds.H, null, Texts[1], Container != null ? Container.IsCollapsed() : true, true, ShowsShadow);
			}
		}


		protected void DrawSingleText()
		{
			// Draws nothing when the first text buffer is not valid.
			if (!A(0)) return; // No valid text buffer.

			Screen.A(ImageIndex, Alignment, TextScale, Bounds, null, Texts[0], Container != null ? Container.IsCollapsed() : true, true, ShowsShadow);
		}


		/// Returns null if invalid.
		public FontFace GetImage()
		{
			if (Screen == null) return null; // Size has no meaning.
			// A negative ImageIndex picks a custom font through wh.A, with a null check on wh. A
			// non-negative index reads wh.a directly.
			if (ImageIndex < 0)
			{
				if (Screen.wh == null) return null;
				return Screen.wh.A(ImageIndex); // Custom font.
			}
			return Screen.wh.a(ImageIndex);
		}


		protected void DrawImageLayer()
		{
			// Without a font, neither tint nor size is applied. With no explicit colour, ApplyTint
			// uses BaseColour and Tint.
			FontFace font = GetImage();
			if (font == null) return;
			
			ApplyTint(font, null);

			WindowInput.ItemMetrics metrics = GetItemMetrics(); // Multimonitor.

			// Screen scaling multiplies in Screen.Ww.tP. For example, ScaleX 1 with tP.X 1.25
			// gives 1.25 before the metrics' BHs multiplier is applied.
			if (ScalesWithScreen)
			{
				this.SetSize(font, in metrics.BHs, ScaleX * Screen.Ww.tP.X, ScaleY * Screen.Ww.tP.Y);
			}
			else
			{
				this.SetSize(font, in metrics.BHs, ScaleX, ScaleY);
			}
		}
		public void SetSize(FontFace font, float width, float height)
		{
			// Each SetSize overload falls back to GetImage when no font is given, and quietly does
			// nothing if that is null too.
			if (font == null)
			{
				font = GetImage();
				if (font == null) return;
			}

			// A scaling container selects the font's a(...) sizing call instead of A(...).
			if (Container != null && Container.UsesScaling)
			{
				font.a(width, height);
			}
			else
			{
				font.A(width, height);
			}
		}
		public void SetSize(FontFace font, in Vector2 v)
		{
			if (font == null)
			{
				font = GetImage();
				if (font == null) return;
			}

			if (Container != null && Container.UsesScaling)
			{
				font.a(v);
			}
			else
			{
				font.A(v);
			}
		}


		public void SetSize(FontFace font, in Vector2 scaleMult, float width, float height)
		{
			if (font == null)
			{
				font = GetImage();
				if (font == null) return;
			}

			// The multiplier is used only when both of its components are positive. A multiplier
			// of (2, 0) is ignored entirely and the plain size is passed on.
			if (scaleMult.X > 0 && scaleMult.Y > 0)
			{
				SetSize(font, width * scaleMult.X, height * scaleMult.Y);
			}
			else
			{
				SetSize(font, width, height);
			}
		}

		public void SetSize(FontFace font, in Vector2 scaleMult, in Vector2 v)
		{
			if (font == null)
			{
				font = GetImage();
				if (font == null) return;
			}

			// Same rule as the float overload: a multiplier with any component of zero or less is
			// ignored.
			if (scaleMult.X > 0 && scaleMult.Y > 0)
			{
				SetSize(font, v.X * scaleMult.X, v.Y * scaleMult.Y);
			}
			else
			{
				SetSize(font, v);
			}
		}


		internal void ApplyTint(FontFace font, Engine.ColourRGBA? colour)
		{
			if (font == null) return;

			WindowInput.ColourMetrics colours = Screen.we;


			// An explicit colour replaces BaseColour and Tint completely; it is never combined
			// with them.
			if (colour.HasValue)
			{
				// Shown or highlighted items keep their alpha. Any other item has its alpha
				// multiplied by the screen's Bhz factor.
				if (IsShown || IsHighlighted)
				{
					Engine.ColourRGBA value = colour.Value;
					font.A(ref value);
				}
				else
				{
					// Custom colour and alpha.
					font.A(colour.Value.R, colour.Value.G, colour.Value.bvx, colour.Value.bvy * colours.Bhz);
				}
				return;
			}


			// With a tint, BaseColour is multiplied channel by channel. For example, a hidden item
			// with base alpha 1, tint alpha 0.5 and Bhz 0.4 ends up with alpha 0.2.
			if (IsShown || IsHighlighted)
			{
				if (HasTint)
				{
					font.A(BaseColour.R * Tint.R, BaseColour.G * Tint.G, BaseColour.bvx * Tint.bvx, BaseColour.bvy * Tint.bvy);
				}
				else
				{
					font.A(ref BaseColour);
				}
			}
			else
			{
				if (HasTint)
				{
					font.A(BaseColour.R * Tint.R, BaseColour.G * Tint.G, BaseColour.bvx * Tint.bvx, BaseColour.bvy * Tint.bvy * colours.Bhz);
				}
				else
				{
					font.A(BaseColour.R, BaseColour.G, BaseColour.bvx, BaseColour.bvy * colours.Bhz);
				}
			}
		}


		protected WindowInput.ItemMetrics GetItemMetrics()
		{
			// Group metrics take precedence, then the screen's metrics; with neither, a
			// default-constructed value is returned.
			if (Group == null)
			{
				if (Screen == null) return new WindowInput.ItemMetrics(); // Dummy value, shouldn't happen.
				return Screen.k();
			}
			return Group.G();
		}
		
		
		/// Returns width for text scroll.
		internal float MeasureText()
		{
			// UsesText items and items without a valid first text report 0.
			if (UsesText) return 0; // Multiple lines.
			if (!A(0)) return 0; // No valid text buffer.

			// Set font..
			FontFace font;
			// Unlike GetImage, every negative index here takes wh.A(true).
			if (ImageIndex >= 0)
			{
				font = Screen.wh.a(ImageIndex);
			}
			else
			{
				font = Screen.wh.A(true);
			}

			if (font == null) return 0;

			// Only needed for width, alpha doesn't apply, no stringformat needed.
			DrawImageLayer();

			// Always trust our own scale if having one for text scroll.
			if (Texts[0] != null)
			{
				// A cached width is trusted over measuring and is scaled by the font's current X
				// factor from e().
				if (Texts[0].cachedWidth != null)
				{
					return Texts[0].cachedWidth.Value * font.e().X;
				}
			}

			return font.A(Texts[0].GetText(), true);
		}


		/// Returns false if not a multiline element.
		internal bool TryGetTextExtent(out float width, out float height)
		{
			// The outputs are zeroed first, so every false return leaves width and height at 0.
			width = 0;
			height = 0;

			if (!UsesText) return false;
			if (!A(0)) return false; // No text buffer.
			// Indices below −1 are rejected; −1 itself selects wh.A(true).
			if (ImageIndex < -1) return false; // Invalid custom index.

			FontFace font;
			if (ImageIndex >= 0)
			{
				font = Screen.wh.a(ImageIndex);
			}
			else
			{
				font = Screen.wh.A(true);
			}
			if (font == null) return false;

			// Only needed for width, alpha doesn't apply.
			DrawImageLayer();

			int lines;
			bool truncated;
			// Lays the text out in Bounds with the item's alignment to get its width and height;
			// the line count and truncation flag are discarded.
			font.A(Bounds.X, Bounds.Y, Bounds.W, Bounds.H, Alignment, FontFace.RenderAlign.aZE, Texts[0], false, 0, null, out width, out height, out lines, out truncated);
			return true;
		}


		internal bool TryReleaseCheck()
		{
			// Only enabled BEC items react here. e(...) is called with the current display state,
			// and true is returned.
			if (!IsEnabled()) return false;

			if (Kind == MenuItemKind.BEC)
			{
				e(GetDisplayState());
				return true;
			}
			return false;
		}


		public bool SubmitDraw()
		{
			// Returns false, skipping all drawing, when there is no WX or ClipBounds has no
			// height.
			if (Screen.WX == null) return false;


			// Can't use handle wth zero height.
			if (ClipBounds.H <= 0) return false;

			// A Bdz item with neither bU() nor a texture returns true without touching the
			// scissor. FlushLayout skips its step under the same condition, so the two stay
			// matched.
			if (Kind == MenuItemKind.Bdz)
			{
				if (!bU())
				{
					if (!HasTexture() )
					{
						return true; // Don't use scissor.
					}
				}
			}

			// The scissor is touched only when Screen.D() holds. aS() selects WX.A or WX.a, and
			// Ww.tv takes over from WX whenever it exists.
			if (Screen.D())
			{
				if (Screen.WX.aS())
				{
					if (Screen.Ww.tv != null)
					{
						Screen.Ww.tv.A(ClipBounds);
					}
					else
					{
						Screen.WX.A(ClipBounds);
					}
				}
				else
				{
					if (Screen.Ww.tv != null)
					{
						Screen.Ww.tv.a(ClipBounds);
					}
					else
					{
						Screen.WX.a(ClipBounds);
					}
				}
			}


			return true;
		}


		/// Use this when switching scissor rectangle in normal rendering operation.
		protected bool SubmitContainerBounds()
		{
			// Returns false without WX or a container, and returns true without touching the
			// scissor when D() is false.
			if (Screen.WX == null) return false;
			if (Container == null) return false;

			if (!Screen.D()) return true;

			// Use parent rectangle.
			if (Screen.WX.aS())
			{
				if (Screen.Ww.tv != null)
				{
					Screen.Ww.tv.A(Container.RealBounds);
				}
				else
				{
					Screen.WX.A(Container.RealBounds);
				}
			}
			else
			{
				// This branch always uses WX.a, even when Ww.tv is present.
				Screen.WX.a(Container.RealBounds);
			}
			return true;
		}


		/// Use this when switching scissor rectangle in normal rendering operation.
		protected bool SubmitRect(Engine.Dimension? rect)
		{
			// A null rectangle falls back to the container's RealBounds.
			if (rect == null)
			{
				return SubmitContainerBounds();
			}
			return SubmitClipped(rect.Value.X, rect.Value.Y, rect.Value.W, rect.Value.H);
		}


		/// Use this when switching scissor rectangle in normal rendering operation.
		protected bool SubmitClipped(float x, float y, float width, float height)
		{
			if (Screen.WX == null)
			{
				return false;
			}

			if (Container == null) return false;

			if (!Screen.D()) return true;

			// Clip view only if scissor testing used.
			if (Container != null)
			{
				// Reposition and scale rectangle so that it fits on parent's rectangle.
				if (y < Container.RealBounds.Y)
				{
					height -= Container.RealBounds.Y - y;
					y = Container.RealBounds.Y;
				}
				if (x < Container.RealBounds.X)
				{
					width -= Container.RealBounds.X - x;
					x = Container.RealBounds.X;
				}
			}

			if (Screen.WX.aS())
			{
				if (Screen.Ww.tv != null)
				{
					Screen.Ww.tv.A(new Dimension(x, y, width, height));
				}
				else
				{
					Screen.WX.A(new Dimension(x, y, width, height));
				}
			}
			else
			{
				Screen.WX.a(x, y, width, height);
			}
			return true;
		}


		/// Use this when switching scissor rectangle in end boundary case.
		public void FlushLayout()
		{
			if (Screen.WX == null)
			{
				return;
			}

			// These guards mirror SubmitDraw, so nothing is released where nothing was set.
			if (Kind == MenuItemKind.Bdz)
			{
				if (!bU())
				{
					if (!HasTexture())
					{
						return;
					}
				}
			}

			if (!Screen.D()) return;

			// Can't use handle wth zero height.
			if (ClipBounds.H <= 0) return;

			// WX.m() runs only when WX.n() reports true.
			if (Screen.WX.n())
			{
				Screen.WX.m();
			}
		}


		internal virtual void Engage()
		{
			// Repeated calls do nothing; Screen.W() runs only on the change to engaged.
			if (IsEngaged) return;
			IsEngaged = true;
			Screen.W();
		}


		internal virtual void Disengage()
		{
			// The kind cleanup and BL() run on every call, even when the item is not engaged.
			// Screen.W() runs only if the item was engaged.
			if (Kind == MenuItemKind.BEA) { Cg(); }
			else if (Kind == MenuItemKind.BEC) { b(false, true); }
			else if (Kind == MenuItemKind.BEd) { ResetPress(); }

			BL();

			if (IsEngaged)
			{
				IsEngaged = false;
				Screen.W();
			}
		}


		internal void OpenItem()
		{
			// IsRefreshing is set before any change, so nested calls made from
			// Container.HandleMouse or Screen.W return early instead of reopening the item.
			if (IsShown) return;
			if (IsRefreshing) return;
			IsRefreshing = true;

			IsShown = true;

			if (l())
			{
				if (Screen != null)
				{
					if (Container != null)
					{
						// The container handles the mouse only when l() holds and Screen.A reports
						// true for the new bounds.
						if (Screen.A(ref Bounds, null))
						{
							Container.HandleMouse();
						}
					}
				}
			}

			if (Screen != null) Screen.W();

			IsRefreshing = false;
		}


		internal void CloseItem()
		{
			// The item is disengaged before IsShown is cleared, so the Disengage cleanup still
			// sees a shown item.
			if (!IsShown) return;

			if (IsEngaged)
			{
				Disengage();
			}

			IsShown = false;

			Screen.W();
		}


		internal bool CanShow()
		{
			// The checks fail fast in order: k(), l(), the BdZ container rule, and then the kinds
			// that are never opened here.
			if (!k()) return false;
			if (!l()) return false;

			// Don't ever maintain textbox scroll buttons outside.
			if (Kind == MenuItemKind.BdZ && Container != null && Container.GetStateHandler(false) == null && !h(true)) return false;

			// These don't need to be openened manually.
			if (Kind == MenuItemKind.Bdz) return false;
			if (Kind == MenuItemKind.BEH) return false;
			if (Kind == MenuItemKind.BEf)
			{
				// The cast yields null for an item that is not an ExtendedItem, and null is not
				// false, so such BEf items pass this check.
				if ((this as global::App.CameraWindows.ExtendedItem)?.l() == false) return false;
			}

			if (Kind == MenuItemKind.BEF) return false;
			// No dynamic text boxes atm
			if (Kind == MenuItemKind.BEe) return false;

			return true;
		}


		public MenuItem GetPrevious()
		{
			// GetIndexInGroup already logs a missing group, so this just returns null.
			int index = GetIndexInGroup();
			if (index < 0) return null; // No group.
			if (index == 0) return null; // This is first, no prev buttons.

			return Group.Yb[index - 1];
		}


		public MenuItem GetNext()
		{
			int index = GetIndexInGroup();
			if (index < 0) return null; // No group.
			// The last item in the group has no next item.
			if (index >= Group.Yb.Count - 1) return null; // This is the last, no next buttons.

			return Group.Yb[index + 1];
		}


		/// Returns -1 if no group.
		public int GetIndexInGroup()
		{
			if (Group == null)
			{
				Log.e("No group.");
				return -1;
			}
			// A linear search by reference; an item not in its group's Yb is logged and treated as
			// having no group.
			for (int i = 0; i < Group.Yb.Count; ++i)
			{
				if (Group.Yb[i] == this) return i;
			}
			Log.e("Could not find ourself in group.");
			return -1;
		}


		public virtual void ResetState()
		{
			// Clears the checked state and the scroll offset, and flags the item for refresh.
			IsChecked = false;
			ScrollOffset = 0;
			NeedsRefresh = true;
		}


		/// Meaningful only for a checkbox.
		public void SetChecked(bool isChecked, bool notify)
		{
			// Only checkbox items (BEc) accept this; other kinds are logged and left unchanged.
			if (Kind != MenuItemKind.BEc)
			{
				Log.e("Button " + Id + " is not a checkbox.");
				return;
			}
			// The arrow flags are only logged; setting the value still goes ahead.
			if (CanScrollBack || CanScrollForward)
			{
				Log.e("Arrows must be false");
			}
			// The bound holder is written before any notification, storing 1 or 0 for the numeric
			// binding kinds.
			IsChecked = isChecked;

			// Update bound value if any.
			if (Binding.Bem == BindingKind.BEi)
			{
				if (Binding.BeN != null)
				{
					Binding.BeN.A(isChecked);
				}
			}
			else if (Binding.Bem == BindingKind.BEJ)
			{
				if (Binding.Ben != null)
				{
					Binding.Ben.A((sbyte)(isChecked ? 1 : 0));
				}
			}
			else if (Binding.Bem == BindingKind.BEj)
			{
				if (Binding.BeO != null)
				{
					Binding.BeO.A((byte)(isChecked ? 1 : 0));
				}
			}
			else if (Binding.Bem == BindingKind.BEK)
			{
				if (Binding.Beo != null)
				{
					Binding.Beo.A((int)(isChecked ? 1 : 0));
				}
			}

			// When notify is set and h(false) holds, a change record carrying the new value is
			// sent and bvz() is skipped. In every other case bvz() runs.
			if (notify)
			{
				if (h(false))
				{
					var change = Bp();
					change.Beg = isChecked;
					A(change);
					return;
				}
			}
			bvz();
		}


		/// Overload of SetChecked(bool,bool).
		public void SetValue<T>(T value, ValueOptions options)
		{
			// Options are cleared, the value is applied without notifying, and then the given
			// options are applied.
			A((ValueOptions)null); // Clear.
			ApplyValue(value, false);
			A(options);
		}


		private void ApplyValue<T>(T value, bool notify)
		{
			// Dispatches on the runtime type. Numbers count as checked only when greater than
			// zero, so an sbyte of −1 unchecks the box. Unsupported types are logged and leave the
			// state unchanged.
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean:
					SetChecked((bool)(object)value, notify);
					break;
				case TypeCode.Byte:
					SetChecked(((byte)(object)value > 0), notify);
					break;
				case TypeCode.SByte:
					SetChecked(((sbyte)(object)value > 0), notify);
					break;
				case TypeCode.Int32:
					SetChecked(((int)(object)value > 0), notify);
					break;
				default:
					Log.e("Unsupported type:" + value.GetType()?.ToString());
					break;
			}
		}


		private void SyncFromHolder(Engine.BoolHolder holder, bool notify)
		{
			// Each holder overload works only on checkboxes and only when A(...) accepts the
			// holder; the IntHolder version also passes 1.
			if (Kind != MenuItemKind.BEc) return;
			if (!A(holder))
			{
				return;
			}
			SetChecked(holder.A(), notify);
		}


		private void SyncFromHolder(Engine.IntHolder holder, bool notify)
		{
			if (Kind != MenuItemKind.BEc) return;
			if (!A(holder, 1))
			{
				return;
			}
			SetChecked(holder.A() > 0, notify);
		}


		private void SyncFromHolder(Engine.SByteHolder holder, bool notify)
		{
			if (Kind != MenuItemKind.BEc) return;
			if (!A(holder))
			{
				return;
			}
			SetChecked(holder.A() > 0, notify);
		}


		private void SyncFromHolder(Engine.ByteHolder holder, bool notify)
		{
			if (Kind != MenuItemKind.BEc) return;
			if (!A(holder))
			{
				return;
			}
			SetChecked(holder.A() > 0, notify);
		}


		/// Meaninful only for a checkbox.
		public bool ReadChecked()
		{
			return IsChecked;
		}


		private void DrawAligned(Renderer.ItemState state)
		{
			// Without valid text or a font, nothing aligned is drawn.
			if (!A(0)) return;

			FontFace font = GetImage();
			if (font == null) return;

			WindowInput.ItemMetrics metrics = GetItemMetrics();

			// Borders are components of text size.
			float left = metrics.BhD; // Left.
			float right = metrics.Bhe; // Right.
			float top = metrics.BhE; // Top.
			float imageScale = TextScale;  // Button image.
			// Update image user defined scale if borders are not being used.
			if (Container != null && Container.UsesScaling)
			{
				if (Screen.Ww.tQ != 1)
				{
					left *= Screen.Ww.tQ;
					right *= Screen.Ww.tQ;
					top *= Screen.Ww.tQ;
					imageScale *= Screen.Ww.tQ;
				}
			}

			// The left, right and top borders are summed into a single horizontal inset.
			float inset = left + right + top;

			switch (Alignment)
			{
				default:
					break;

				case FontFace.Alignment.aZc:
					{
						// The bounds are shifted and shrunk for DrawBody and then put back. With
						// inset 20 and imageScale 1, the text is drawn at X+19 with width W−20.
						Bounds.W -= inset;
						Bounds.X += inset - imageScale;
						DrawBody();
						Bounds.X -= inset - imageScale;
						Bounds.W += inset;
					}
					break;

				case FontFace.Alignment.aZD:
					// Both sides are inset. The font is given the longer of the two text lengths,
					// and ScrollOffset records font.A(−1) after drawing; DrawCheckBox later uses
					// it to place the box.
					Bounds.W -= inset + inset;
					Bounds.X += inset;
					if (TextExtensions.TextLength(Texts[1]) > TextExtensions.TextLength(Texts[0]))
					{
						font.A(TextExtensions.TextLength(Texts[1]));
					}
					else
					{
						font.A(TextExtensions.TextLength(Texts[0]));
					}

					DrawBody();
					ScrollOffset = font.A(-1);
					Bounds.X -= inset;
					Bounds.W += inset + inset;
					break;

				case FontFace.Alignment.aZd:
					// With any other alignment, falling to default, no text is drawn.
					Bounds.W -= inset;
					Bounds.X += imageScale;
					DrawBody();
					Bounds.X -= imageScale;
					Bounds.W += inset;
					break;
			}
		}


		private void DrawCheckBox(Renderer.ItemState state)
		{
			Renderer.ItemCheckState check;
			if (IsChecked)
			{
				check = Renderer.ItemCheckState.BKU;
			}
			else
			{
				check = Renderer.ItemCheckState.BKu;
			}

			WindowInput.ItemMetrics metrics = GetItemMetrics();
			Engine.ColourRGBA? tint = null;
			if (HasTint)
			{
				tint = Tint;
			}

			// Border size is optional for checkbox, size is known.
			float width = metrics.BhD;
			float height = metrics.Bhd;
			float margin = metrics.Bhe;
			float gap = metrics.BhE;

			// Update image user defined scale if borders are not being used.
			if (Container != null && Container.UsesScaling)
			{
				if (Screen.Ww.tQ != 1)
				{
					width *= Screen.Ww.tQ;
					margin *= Screen.Ww.tQ;
					gap *= Screen.Ww.tQ;
				}
				if (Screen.Ww.tr != 1)
				{
					height *= Screen.Ww.tr;
				}
			}

			// With text, the box's X depends on the alignment. Without text, the box is centred in
			// Bounds.
			if (A(0))
			{
				float minX = Bounds.X + margin;
				float maxX = Bounds.X + Bounds.W - width - margin;
				float x;
				switch (Alignment)
				{
					default:
					case FontFace.Alignment.aZc:
						x = minX;
						break;
					case FontFace.Alignment.aZD:
						// If no offset has been measured yet, no box is drawn with this alignment.
						if (ScrollOffset == 0)
						{
							return;
						}
						// The box follows the text end, clamped to lie between the margins. With X
						// 0, W 200, box width 16 and margin 4, the range is 4 to 180, so an offset
						// of 190 plus a gap of 5 is clamped to 180.
						x = ScrollOffset + gap;
						// Clip extra.
						if (x > maxX)
						{
							x = maxX;
						}
						if (x < minX)
						{
							x = minX;
						}
						break;
					case FontFace.Alignment.aZd:
						x = maxX;
						break;
				}
				// The box is centred vertically in Bounds.
				Screen.wH.A(Screen.wH.a(check), state, x, Bounds.Y + (Bounds.H / 2.0f) - (height / 2.0f), width, height, tint);
			}
			else
			{
				Screen.wH.A(Screen.wH.a(check), state, Bounds.X + (Bounds.W / 2.0f) - (width / 2.0f), Bounds.Y + (Bounds.H / 2.0f) - (height / 2.0f), width, height, tint);
			}
		}


		private void SyncFromSByte(sbyte button, bool released)
		{
			// Toggles only for button 0, and only on its release.
			if (button != 0) return;
			if (!released) return;
			SetChecked(!IsChecked, true);
		}


		private bool TryToggleFromSByte(sbyte button)
		{
			// Toggles only for button 0, with no release check, and reports whether it did.
			if (button != 0) return false;
			SetChecked(!IsChecked, true);
			return true;
		}


		private bool HandleInput(InputCommand command)
		{
			// Both oH and pK toggle the box with notification.
			if (command == InputCommand.oH || command == InputCommand.pK)
			{
				SetChecked(!IsChecked, true);
				return true;
			}
			return false;
		}


		/// Returns false if not consumed.
		private bool HandleEvent(WindowInput.InputEvent inputEvent)
		{
			switch (inputEvent.BGo)
			{
				case WindowInput.InputCode.BF7:
				case WindowInput.InputCode.BEP:
				case WindowInput.InputCode.BGM:
				{
					// All three codes are consumed even when BGP is false; only a true BGP toggles
					// the box.
					if (inputEvent.BGP)
					{
						HandleInput(InputCommand.oH); // Select.
					}
					return true;
				}
			}
			return false;
		}


		void CreateOptions()
		{
			Choices = new RadioState();
			// A new selector starts with Bea at −1 and is flagged for refresh.
			Choices.Bea = -1;
			NeedsRefresh = true;
		}


		/// Meaningful only for a list selector.
		public void SetOptionChecked(bool isChecked, bool notify)
		{
			if (Choices == null)
			{
				Log.h(null);
				return;
			}
			// Setting the same value does nothing; a real change recomputes the arrows.
			if (Choices.BEv == isChecked)
			{
				return; // No change.
			}
			Choices.BEv = isChecked;
			UpdateArrows();
		}


		/// Meaninful only for a list selector.
		public bool IsOptionChecked()
		{
			// Items that are not BED kinds always report false.
			if (Kind != MenuItemKind.BED) return false;
			return Choices.BEv;
		}


		private void UpdateArrows()
		{
			if (Choices == null)
			{
				Log.h(null);
				return;
			}
			// The arrows show only when BEv is set and the item is shown and enabled. With 5
			// entries: at index 0 only forward is on, at index 4 only back is on.
			if (Choices.BEv)
			{
				if (IsShown && IsEnabled())
				{
					if (Choices.BEW > 0)
					{
						CanScrollBack = true;
					}
					else
					{
						CanScrollBack = false;
					}
					if (Choices.BEW < Choices.BEw - 1)
					{
						CanScrollForward = true;
					}
					else
					{
						CanScrollForward = false;
					}
				}
				else
				{
					CanScrollBack = false;
					CanScrollForward = false;
				}
			}
			else
			{
				CanScrollBack = false;
				CanScrollForward = false;
			}
		}


		/// Meaningful only for a list selector.
		public void SetTexts(int count, LocalizedText[] texts)
		{
			if (Choices == null)
			{
				Log.h(null);
				return;
			}
			if (texts == null)
			{
				Log.e("Null texts: " + Id);
				return;
			}
			if (texts.Length == 0)
			{
				Log.e("invalid num in list: " + texts.Length.ToString() + " (ID: " + Id + ")");
				return;
			}
			// count may be smaller than the array length, but not larger.
			if (texts.Length < count)
			{
				Log.e("Not enought texts: " + texts.Length.ToString() + " (ID: " + Id + ")");
				return;
			}
			// The index goes back to 0 and the other entry sources are cleared, so only one source
			// stays active.
			Choices.BEW = 0;
			Choices.BEw = count;
			Choices.BEX = null;
			Choices.BEY = texts;
			Choices.BEx = null;
			Choices.BEy = null;
			Choices.BEz = false;
			C(null);
			NeedsRefresh = true;
			BE();
			UpdateArrows();
		}


		/// Meaningful only for a list selector.
		public void SetStrings(int count, string[] strings)
		{
			if (Choices == null)
			{
				Log.h(null);
				return;
			}
			if (strings == null)
			{
				Log.e("Null strings: " + Id);
				return;
			}
			if (strings.Length == 0)
			{
				Log.e("invalid num in list: " + strings.Length.ToString() + " (ID: " + Id + ")");
				return;
			}
			if (strings.Length < count)
			{
				Log.e("Not enought strings: " + strings.Length.ToString() + " (ID: " + Id + ")");
				return;
			}
			Choices.BEW = 0;
			Choices.BEw = count;
			Choices.BEX = null;
			Choices.BEY = null;
			Choices.BEx = null;
			Choices.BEy = strings;
			Choices.BEz = false;
			C(null);
			NeedsRefresh = true;
			BE();
			UpdateArrows();
		}


		/// Meaningful only for a list selector.
		public void SetTexts(LocalizedText[] texts)
		{
			if (Choices == null)
			{
				Log.h(null);
				return;
			}
			if (texts == null)
			{
				Log.e("Null texts: " + Id);
				return;
			}
			// Uses the whole array as the entry count.
			SetTexts(texts.Length, texts);
		}


		/// Meaningful only for a list selector.
		public void SetStrings(string[] strings)
		{
			if (Choices == null)
			{
				Log.h(null);
				return;
			}
			if (strings == null)
			{
				Log.e("Null strings: " + Id);
				return;
			}
			SetStrings(strings.Length, strings);
		}


		// WARNING: Instead use the one that takes in LocalizedText[] overload where translation is done!
		/// Meaningful only for a list selector.
		public void SetCallback(int count, WindowInput.bno callback)
		{
			if (Choices == null)
			{
				Log.h(null);
				return;
			}
			// Unlike the array setters, the count must be positive here, because there is no array
			// length to check it against.
			if (count <= 0)
			{
				Log.e("invalid num entries: " + count.ToString());
				return;
			}
			if (callback == null)
			{
				Log.e("Null callback: " + Id);
				return;
			}
			Choices.BEW = 0;
			Choices.BEw = count;
			Choices.BEy = null;
			Choices.BEx = null;
			Choices.BEY = null;
			Choices.BEX = callback;
			Choices.BEz = false;
			C(null);
			NeedsRefresh = true;
			BE();
			UpdateArrows();
		}
	}
}
