namespace App.CameraWindows
{
	using System;
	using App.Pictures;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;
	using Tutorials;

	/// <summary>
	/// A slider: a value in a range, set by dragging the thumb along the track, clicking the track,
	/// the wheel or keys. A horizontal slider shows its label (usually the value) right of the
	/// track; a vertical one (a scroll bar) is all track.
	/// </summary>
	public class OptionSlider : MenuItem
	{
		public delegate void SliderHandler(OptionSlider slider);

		/// <summary>The item this slider is part of, if any.</summary>
		public MenuItem Owner;

		private float minimum;
		private float maximum = 1f;
		private float page = -1f;
		private float step = -1f;
		private float value;
		private bool vertical;
		private float split = 0.75f;
		private float grabOffset;
		private Dimension track;
		private Dimension thumb;
		private FloatHolder boundValue;
		private SliderHandler sliderHandler;

		public OptionSlider(WindowInput input, string id, ButtonGroup group, string textureKey, string text, float x, float y, float width, float height) : base(input, id, group, MenuItem.MenuItemKind.Slider, textureKey, text, x, y, width, height)
		{
		}

		/// <summary>
		/// Range min..max; page is the part of the range the thumb covers (-1 for a small thumb),
		/// step the change of one key or wheel step (-1 for a hundredth of the range).
		/// </summary>
		public void SetRange(float min, float max, float page, float step)
		{
			this.minimum = min;
			this.maximum = max > min ? max : min;
			this.page = page;
			this.step = step;
			this.SetValue(this.value, false);
		}
		public void A(float min, float max, float page, float step) => this.SetRange(min, max, page, step);

		/// <summary>
		/// Makes this a vertical slider (a scroll bar) with a range.
		/// </summary>
		public void Configure_Vert_Slider(double min, double max, double page, double step)
		{
			this.vertical = true;
			this.split = 1f;
			this.SetRange((float)min, (float)max, (float)page, (float)step);
		}

		public float GetValue()
		{
			return this.value;
		}
		public float J() => this.GetValue();
		public float Get_ValueFirst() => this.GetValue();

		/// <summary>
		/// Sets the value (clamped to the range); with notify a change is reported.
		/// </summary>
		public void SetValue(float value, bool notify)
		{
			if (value < this.minimum) value = this.minimum;
			if (value > this.maximum) value = this.maximum;
			bool changed = value != this.value;
			this.value = value;
			if (this.boundValue != null) this.boundValue.Set(value);
			if (changed && notify)
			{
				if (this.sliderHandler != null) this.sliderHandler(this);
				if (this.CanRaiseChange(false))
				{
					this.RaiseChange(this.CreateChangeRecord());
					return;
				}
			}
			this.Invalidate();
		}
		public void A(float value, bool notify) => this.SetValue(value, notify);
		public void SetVerticalSliderValue(float value, bool notify) => this.SetValue(value, notify);
		public void AddValue(float value, bool notify) => this.SetValue(value, notify);

		/// <summary>
		/// Sets the value and calls handler after each later change.
		/// </summary>
		public void SetValue(float value, SliderHandler handler, bool notify)
		{
			this.sliderHandler = null;
			this.SetValue(value, notify);
			this.sliderHandler = handler;
		}
		public void A(float value, SliderHandler handler, bool notify) => this.SetValue(value, handler, notify);

		/// <summary>
		/// The slider shows and writes the holder's value.
		/// </summary>
		public void BindValue(FloatHolder holder, int mode, bool notify)
		{
			this.boundValue = holder;
			if (holder != null) this.SetValue(holder.Get(), notify);
		}

		/// <summary>
		/// Part of the width the track takes (the label has the rest).
		/// </summary>
		public void SetSplit(float split)
		{
			if (split < 0.1f) split = 0.1f;
			if (split > 1f) split = 1f;
			this.split = split;
		}

		/// <summary>
		/// The track, on the screen.
		/// </summary>
		public ref Dimension TrackBounds()
		{
			this.LayoutTrack();
			return ref this.track;
		}

		/// <summary>
		/// Starts (true) or ends (false) a drag of the thumb.
		/// </summary>
		public void SetActive(bool active)
		{
			this.TouchState = (sbyte)(active ? 1 : 0);
		}

		private float Step()
		{
			if (this.step > 0f) return this.step;
			return (this.maximum - this.minimum) / 100f;
		}

		private void LayoutTrack()
		{
			this.track = this.Bounds;
			if (!this.vertical) this.track.W = this.Bounds.W * this.split;
			float range = this.maximum - this.minimum;
			float length = this.vertical ? this.track.H : this.track.W;
			float size = length * 0.1f;
			if (this.page > 0f && range + this.page > 0f) size = length * this.page / (range + this.page);
			float minimumSize = this.vertical ? this.track.W : this.track.H * 0.6f;
			if (size < minimumSize) size = minimumSize;
			if (size > length) size = length;
			float fraction = range > 0f ? (this.value - this.minimum) / range : 0f;
			float offset = (length - size) * fraction;
			if (this.vertical)
			{
				this.thumb = new Dimension(this.track.X, this.track.Y + offset, this.track.W, size);
			}
			else
			{
				this.thumb = new Dimension(this.track.X + offset, this.track.Y, size, this.track.H);
			}
		}

		/// <summary>
		/// The value for a thumb whose start is at a pointer coordinate.
		/// </summary>
		private float ValueAt(float coordinate)
		{
			float length = this.vertical ? this.track.H - this.thumb.H : this.track.W - this.thumb.W;
			float origin = this.vertical ? this.track.Y : this.track.X;
			if (length <= 0f) return this.minimum;
			float fraction = (coordinate - origin) / length;
			if (fraction < 0f) fraction = 0f;
			if (fraction > 1f) fraction = 1f;
			return this.minimum + (this.maximum - this.minimum) * fraction;
		}

		internal override void DrawByKind(Renderer.ItemState state)
		{
			this.LayoutTrack();
			if (this.Screen == null || this.Screen.Painter == null) return;
			Renderer painter = this.Screen.Painter;
			ColourRGBA? tint = null;
			if (this.HasTint) tint = this.Tint;
			TextureIds.TextureSlot trackSlot = this.vertical ? TextureIds.TextureSlot.VerticalTrack : TextureIds.TextureSlot.HorizontalTrack;
			painter.DrawBox(painter.GetTextureIndex(trackSlot), state, this.track.X, this.track.Y, this.track.W, this.track.H, tint);
			Renderer.ItemState thumbState = this.IsDragging() ? Renderer.ItemState.Pressed : state;
			int thumbSkin = this.PrimaryLayer >= 0 ? this.PrimaryLayer : painter.GetTextureIndex(this.vertical ? TextureIds.TextureSlot.VerticalThumb : TextureIds.TextureSlot.HorizontalThumb);
			painter.DrawBox(thumbSkin, thumbState, this.thumb.X, this.thumb.Y, this.thumb.W, this.thumb.H, tint);
		}

		internal override void DrawContent(Renderer.ItemState state)
		{
			if (this.vertical || this.split >= 1f) return;
			this.DrawImageLayer();
			float left = this.Bounds.X + this.Bounds.W * this.split;
			this.Screen.DrawText(this.ImageIndex, this.Alignment, this.TextScale, left, this.Bounds.Y, this.Bounds.X + this.Bounds.W - left, this.Bounds.H, null, this.Texts[0], false, true, this.ShowsShadow);
		}

		internal override bool HandleMouseButton(sbyte button, bool down, byte clicks, bool touch)
		{
			if (!this.HandleMouseButton(button, down, clicks)) return false;
			if (button != 0) return true;
			this.LayoutTrack();
			if (!down)
			{
				this.TouchState = 0;
				this.Invalidate();
				return true;
			}
			float pointer = this.vertical ? this.Screen.Pointer.Y : this.Screen.Pointer.X;
			if (this.Screen.IsPointerInside(ref this.thumb, null))
			{
				this.grabOffset = pointer - (this.vertical ? this.thumb.Y : this.thumb.X);
				this.TouchState = 1;
				return true;
			}
			if (this.Screen.IsPointerInside(ref this.track, null))
			{
				// A click on the track moves the thumb's middle there and starts a drag.
				this.grabOffset = (this.vertical ? this.thumb.H : this.thumb.W) / 2f;
				this.TouchState = 1;
				this.SetValue(this.ValueAt(pointer - this.grabOffset), true);
				return true;
			}
			return true;
		}

		internal override bool HandleMouseMove()
		{
			if (this.TouchState == 0) return false;
			this.LayoutTrack();
			float pointer = this.vertical ? this.Screen.Pointer.Y : this.Screen.Pointer.X;
			this.SetValue(this.ValueAt(pointer - this.grabOffset), true);
			return true;
		}

		internal override void EndDrag()
		{
			this.TouchState = 0;
			this.IsPressed = false;
		}

		internal override bool HandleScrollWheel(float delta)
		{
			if (!this.CanScroll()) return false;
			// The wheel away from the user moves a scroll bar up and a slider right.
			float change = this.vertical ? -delta : delta;
			this.SetValue(this.value + change * this.Step(), true);
			return true;
		}

		internal override bool HandleKey(InputCommand command)
		{
			if (!this.CanHandleKeys()) return false;
			// Up and Down move a scroll bar; on a horizontal slider they move the focus instead.
			switch (command)
			{
				case InputCommand.Up:
					if (!this.vertical) break;
					this.SetValue(this.value - this.Step(), true);
					return true;
				case InputCommand.Down:
					if (!this.vertical) break;
					this.SetValue(this.value + this.Step(), true);
					return true;
				case InputCommand.PageUp:
					this.SetValue(this.value - (this.page > 0f ? this.page : this.Step() * 10f), true);
					return true;
				case InputCommand.PageDown:
					this.SetValue(this.value + (this.page > 0f ? this.page : this.Step() * 10f), true);
					return true;
			}
			return this.HandleKey(command, false);
		}
	}
}
