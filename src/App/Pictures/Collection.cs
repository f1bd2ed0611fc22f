namespace App.Pictures
{
	using System.Collections.Generic;
	using Common;
	using Engine;

	/// <summary>
	/// A named set of windows on a desktop, one list per layout. Only the windows of the input's
	/// current layout are drawn and take input. A collection built by a page while it was being
	/// registered belongs to that page and is shown only while the page's state is current.
	/// </summary>
	public class Collection
	{
		public string Name;
		public Desktop Owner;
		public WindowInput Screen;
		public List<Window>[] WindowsByLayout;
		/// <summary>The page that built this collection, or null for one shown with any page.</summary>
		public EventListener Listener;
		public Dimension Area;
		public bool HasArea;
		public Window FocusedWindow;
		private GameContext.Layout layout;
		private bool scaled = true;
		private bool shown = true;

		public Collection(WindowInput input, Desktop owner, string name)
		{
			this.Screen = input;
			this.Owner = owner;
			this.Name = name;
			this.WindowsByLayout = new List<Window>[5];
			for (int i = 0; i < this.WindowsByLayout.Length; i++)
			{
				this.WindowsByLayout[i] = new List<Window>();
			}
			this.layout = input.GetLayout();
		}

		/// <summary>
		/// Picks the layout that AddWindow adds to.
		/// </summary>
		public void SetLayout(GameContext.Layout layout)
		{
			if ((int)layout < 0 || (int)layout >= this.WindowsByLayout.Length)
			{
				Log.Warning("Bad layout " + layout.ToString() + " for collection " + this.Name);
				return;
			}
			this.layout = layout;
		}
		public void A(GameContext.Layout layout) => this.SetLayout(layout);

		public Window AddWindow(string name, ref Window.WindowOptions options)
		{
			if (options == null)
			{
				Log.Error("No window options for " + name);
				return null;
			}
			Window window = new Window(this.Screen, name, this, this.layout, options);
			this.WindowsByLayout[(int)this.layout].Add(window);
			this.Invalidate();
			return window;
		}
		public Window A(string name, ref Window.WindowOptions options) => this.AddWindow(name, ref options);

		/// <summary>
		/// The windows of the input's current layout, in draw order.
		/// </summary>
		public List<Window> GetWindows()
		{
			int index = (int)this.Screen.GetLayout();
			if (index < 0 || index >= this.WindowsByLayout.Length) index = 0;
			return this.WindowsByLayout[index];
		}

		public WindowInput WO => this.Screen;

		/// <summary>
		/// The first window built for a layout.
		/// </summary>
		public Window GetWindow(GameContext.Layout layout)
		{
			int index = (int)layout;
			if (index < 0 || index >= this.WindowsByLayout.Length || this.WindowsByLayout[index].Count == 0) return null;
			return this.WindowsByLayout[index][0];
		}
		public Window a(GameContext.Layout layout) => this.GetWindow(layout);

		/// <summary>
		/// Draws the windows of the current layout now (for a collection drawn by its owner).
		/// </summary>
		public void Draw()
		{
			foreach (Window window in this.GetWindows())
			{
				window.Draw();
			}
			foreach (Window window in this.GetWindows())
			{
				window.EndFrame();
			}
		}
		public void k() => this.Draw();

		public Window FindWindow(string name)
		{
			foreach (Window window in this.GetWindows())
			{
				if (window.Name == name) return window;
			}
			return null;
		}

		public bool IsScaled()
		{
			return this.scaled;
		}

		public void SetScaled(bool scaled)
		{
			this.scaled = scaled;
		}

		public bool IsShown()
		{
			return this.shown;
		}

		public void SetShown(bool shown)
		{
			if (this.shown == shown) return;
			this.shown = shown;
			if (!shown)
			{
				foreach (Window window in this.GetWindows())
				{
					window.ResetScrollState();
					this.DisengageAll(window);
				}
			}
			this.Invalidate();
		}

		private void DisengageAll(Window window)
		{
			foreach (ButtonGroup group in window.Groups)
			{
				foreach (MenuItem item in group.Items)
				{
					if (item.IsEngaged) item.Disengage();
				}
			}
		}

		/// <summary>
		/// Sets the area the windows are placed in (used to centre and bottom-align them).
		/// </summary>
		public void SetArea(Dimension area)
		{
			this.Area = area;
			this.HasArea = true;
		}

		public void Invalidate()
		{
			if (this.Screen != null) this.Screen.Redraw();
		}

		public void OnFocusChanged(Window window)
		{
			this.FocusedWindow = window;
			this.Invalidate();
		}

		/// <summary>
		/// Centres every window of the current layout on the collection area (or the layout area).
		/// </summary>
		public void CentreWindows()
		{
			foreach (Window window in this.GetWindows())
			{
				if (this.HasArea)
				{
					window.CenterOnParent();
				}
				else
				{
					float width;
					float height;
					window.GetLayoutOrigin(out width, out height, false);
					window.SetPosition(width / 2f - window.Bounds.W / 2f, (height - window.GetVisibleTitleBarHeight()) / 2f - window.Bounds.H / 2f + window.GetVisibleTitleBarHeight());
				}
			}
		}
		public void aG() => this.CentreWindows();

		/// <summary>
		/// Re-lays out the windows after a change of screen size or scaling.
		/// </summary>
		public void Relayout()
		{
			foreach (List<Window> list in this.WindowsByLayout)
			{
				foreach (Window window in list)
				{
					window.UpdateScaling();
					window.ReapplyBounds();
				}
			}
		}

		public void RefreshText()
		{
			foreach (List<Window> list in this.WindowsByLayout)
			{
				foreach (Window window in list)
				{
					window.RefreshAll();
				}
			}
		}

		public void Release()
		{
			foreach (List<Window> list in this.WindowsByLayout)
			{
				foreach (Window window in list)
				{
					window.ReleaseAll();
				}
				list.Clear();
			}
		}
	}
}
