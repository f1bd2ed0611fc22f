namespace App.Pictures
{
	using System;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;

	/// <summary>
	/// Drag scrolling with a finger over an area: a press inside starts a drag, the position
	/// follows the pointer on one or two axes (pointer travel of the area's size moves one page),
	/// and a flick keeps it moving until friction stops it.
	/// </summary>
	public class TouchScroller
	{
		private class Axis
		{
			public bool On;
			public float Position;
			public float Min;
			public float Max;
			public float Page;
			public float StartPosition;
			public float Velocity;
		}

		private const float MoveThreshold = 3f;
		private const float Friction = 4f;

		private GameContext context;
		private bool enabled;
		private Dimension area;
		private float speed = 1f;
		private Axis[] axes = new Axis[] { new Axis(), new Axis() };
		private bool pressed;
		private bool dragging;
		private Vector2 start;
		private Vector2 last;
		private double lastTime;

		public TouchScroller(GameContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Sets the area and the axes: for each, on/off, position, range min..max and page size.
		/// </summary>
		public void Configure(ref Dimension area, bool on, bool horizontal, float horizontalPosition, float horizontalMin, float horizontalMax, float horizontalPage, float horizontalSnap, bool horizontalBounce, bool vertical, float verticalPosition, float verticalMin, float verticalMax, float verticalPage, float verticalSnap, bool verticalBounce, float speed)
		{
			this.area = area;
			this.enabled = on;
			this.speed = speed > 0f ? speed : 1f;
			if (horizontal) this.SetAxis(0, horizontalPosition, horizontalMin, horizontalMax, horizontalPage);
			if (vertical) this.SetAxis(1, verticalPosition, verticalMin, verticalMax, verticalPage);
		}

		private void SetAxis(int index, float position, float min, float max, float page)
		{
			Axis axis = this.axes[index];
			axis.On = true;
			axis.Min = min;
			axis.Max = max;
			axis.Page = page;
			axis.Position = Clamp(axis, position);
			axis.Velocity = 0f;
		}

		private static float Clamp(Axis axis, float value)
		{
			if (value < axis.Min) return axis.Min;
			if (value > axis.Max) return axis.Max;
			return value;
		}

		public bool IsEnabled()
		{
			return this.enabled;
		}

		public bool HasAxis(int index)
		{
			return this.enabled && index >= 0 && index < 2 && this.axes[index].On;
		}

		public float GetHorizontalPosition() => this.axes[0].Position;
		public float GetVerticalPosition() => this.axes[1].Position;
		public void SetHorizontalPosition(float position) => this.axes[0].Position = Clamp(this.axes[0], position);
		public void SetVerticalPosition(float position) => this.axes[1].Position = Clamp(this.axes[1], position);

		/// <summary>
		/// Sets the position of the axis in use (vertical when both are).
		/// </summary>
		public void SetPosition(float position)
		{
			Axis axis = this.axes[1].On ? this.axes[1] : this.axes[0];
			axis.Position = Clamp(axis, position);
			axis.Velocity = 0f;
		}

		/// <summary>
		/// A button or touch: a press inside the area arms a drag; the release ends it and leaves
		/// the flick speed. True while the scroller takes the input (a drag moved).
		/// </summary>
		public bool HandleInput(sbyte button, bool down, ref Vector2 pointer, bool release, bool unused, bool touch)
		{
			if (!this.enabled) return false;
			if (release || !down)
			{
				bool wasDragging = this.dragging;
				this.pressed = false;
				this.dragging = false;
				return wasDragging;
			}
			if (button != 0) return false;
			if (pointer.X < this.area.X || pointer.X >= this.area.X + this.area.W || pointer.Y < this.area.Y || pointer.Y >= this.area.Y + this.area.H) return false;
			this.pressed = true;
			this.dragging = false;
			this.start = pointer;
			this.last = pointer;
			this.lastTime = this.context.TotalAppTime;
			for (int i = 0; i < 2; i++)
			{
				this.axes[i].StartPosition = this.axes[i].Position;
				this.axes[i].Velocity = 0f;
			}
			return false;
		}
		public bool HandleButton(sbyte button, bool down, ref Vector2 pointer, bool release, bool unused, bool touch) => this.HandleInput(button, down, ref pointer, release, unused, touch);

		/// <summary>
		/// The pointer moved: once it is past a few units from the press, the positions follow it.
		/// True when a position changed.
		/// </summary>
		public bool UpdateDrag(ref Vector2 pointer, int unused)
		{
			if (!this.enabled || !this.pressed) return false;
			if (!this.dragging)
			{
				if (Vector2.Distance(pointer, this.start) < MoveThreshold) return false;
				this.dragging = true;
			}
			double now = this.context.TotalAppTime;
			float seconds = (float)(now - this.lastTime);
			bool changed = false;
			for (int i = 0; i < 2; i++)
			{
				Axis axis = this.axes[i];
				if (!axis.On) continue;
				float extent = i == 0 ? this.area.W : this.area.H;
				if (extent <= 0f) continue;
				float perUnit = (axis.Page > 0f ? axis.Page : extent) / extent * this.speed;
				float moved = i == 0 ? pointer.X - this.start.X : pointer.Y - this.start.Y;
				float step = i == 0 ? pointer.X - this.last.X : pointer.Y - this.last.Y;
				float position = Clamp(axis, axis.StartPosition - moved * perUnit);
				if (seconds > 0f) axis.Velocity = -step * perUnit / seconds;
				if (position != axis.Position)
				{
					axis.Position = position;
					changed = true;
				}
			}
			this.last = pointer;
			this.lastTime = now;
			return changed;
		}
		public bool HandleMove(ref Vector2 pointer, int unused) => this.UpdateDrag(ref pointer, unused);

		/// <summary>
		/// Once per frame: a flick keeps moving and slows down. True when a position changed.
		/// </summary>
		public bool Update()
		{
			if (!this.enabled || this.pressed) return false;
			float delta = this.context.FrameTime;
			bool changed = false;
			for (int i = 0; i < 2; i++)
			{
				Axis axis = this.axes[i];
				if (!axis.On || axis.Velocity == 0f) continue;
				float position = Clamp(axis, axis.Position + axis.Velocity * delta);
				axis.Velocity -= axis.Velocity * Friction * delta;
				if (Math.Abs(axis.Velocity) < 0.01f || position == axis.Min || position == axis.Max) axis.Velocity = 0f;
				if (position != axis.Position)
				{
					axis.Position = position;
					changed = true;
				}
			}
			return changed;
		}

		public bool IsMoving()
		{
			return this.dragging || this.axes[0].Velocity != 0f || this.axes[1].Velocity != 0f;
		}

		/// <summary>Stops a flick.</summary>
		public void Stop()
		{
			this.axes[0].Velocity = 0f;
			this.axes[1].Velocity = 0f;
		}

		/// <summary>Forgets a press that has not become a drag.</summary>
		public void CancelTap()
		{
			if (!this.dragging) this.pressed = false;
		}

		public void Disable()
		{
			this.enabled = false;
			this.pressed = false;
			this.dragging = false;
			this.Stop();
		}

		public void Release()
		{
			this.Disable();
			this.axes[0] = new Axis();
			this.axes[1] = new Axis();
		}
	}
}
