namespace App.Pictures
{
	using System.Collections.Generic;
	using Common;
	using Tutorials;

	/// <summary>
	/// The page registry: pages (event listeners) are registered under state keys, build their
	/// windows on the context's desktop when registered and again each time they are opened,
	/// and are shown one state at a time by the window input (open a key, go back, close). A subclass binds its keys in Validate and
	/// hears about state changes through the virtual hooks.
	/// </summary>
	public class Context
	{
		public GameContext Game;
		public WindowInput YH;
		private Desktop desktop;
		private Dictionary<CacheKey, EventListener> pages = new Dictionary<CacheKey, EventListener>();
		private bool hasCurrent;
		private CacheKey current;
		private List<CacheKey> history = new List<CacheKey>();

		public Context(GameContext game, WindowInput input, bool unused)
		{
			Log.Assert(input != null, "No mwin");
			this.Game = game;
			this.YH = input;
			this.desktop = new Desktop(input, this);
			input.SetContext(this);
		}

		/// <summary>
		/// Registers every page; false if any failed.
		/// </summary>
		public virtual bool Validate()
		{
			return true;
		}
		/// <summary>The menus were switched on.</summary>
		public virtual void Activate()
		{
		}
		/// <summary>The state key became current.</summary>
		public virtual void A(CacheKey key)
		{
		}
		public virtual void Shutdown()
		{
		}
		/// <summary>The state key stopped being current.</summary>
		public virtual void a(CacheKey key)
		{
		}
		/// <summary>The menus were switched off.</summary>
		public virtual void Deactivate()
		{
		}

		public Desktop GetOwnerDesktop()
		{
			return this.desktop;
		}
		public Desktop GetOwner() => this.GetOwnerDesktop();
		public Desktop C() => this.GetOwnerDesktop();

		/// <summary>
		/// Registers a page under a state key and lets it build its windows on the desktop. The
		/// windows stay hidden until the key is opened.
		/// </summary>
		public bool Bind(CacheKey key, EventListener page)
		{
			if (page == null)
			{
				Log.Error("No page for state " + key.ToString());
				return false;
			}
			if (page.OwnerDesktop == null)
			{
				page.Bind(this);
			}
			bool rebuilding = this.pages.ContainsValue(page);
			this.pages[key] = page;
			if (rebuilding)
			{
				return true;
			}
			bool ok = this.Build(page);
			if (!ok)
			{
				Log.Error("Could not build the windows of state " + key.ToString());
			}
			return ok;
		}
		/// <summary>
		/// Builds a page's windows (text is fitted, so the fonts are loaded first): its control
		/// references are dropped first, and collections it built before are replaced by name.
		/// </summary>
		internal bool Build(EventListener page)
		{
			this.YH.EnsureFonts();
			page.A();
			this.desktop.BeginBuild(page);
			bool ok = page.A(this.YH);
			this.desktop.EndBuild();
			return ok;
		}
		public bool Toggle(CacheKey key, EventListener page) => this.Bind(key, page);
		public bool Open(CacheKey key, EventListener page) => this.Bind(key, page);
		public bool A(CacheKey key, EventListener page) => this.Bind(key, page);

		/// <summary>
		/// Opens a state through the window input.
		/// </summary>
		public bool A(CacheKey key, object data) => this.YH.OpenState(key, data);

		public EventListener GetPage(CacheKey key)
		{
			EventListener page;
			if (this.pages.TryGetValue(key, out page)) return page;
			return null;
		}

		public bool HasPage(CacheKey key)
		{
			return this.pages.ContainsKey(key);
		}

		internal bool HasCurrent()
		{
			return this.hasCurrent;
		}

		internal CacheKey GetCurrent()
		{
			return this.current;
		}

		internal EventListener GetCurrentPage()
		{
			if (!this.hasCurrent) return null;
			return this.GetPage(this.current);
		}

		internal void SetCurrent(CacheKey key, bool remember)
		{
			if (this.hasCurrent && remember && key != this.current)
			{
				this.history.Add(this.current);
			}
			this.current = key;
			this.hasCurrent = true;
		}

		internal void ClearCurrent()
		{
			this.hasCurrent = false;
			this.history.Clear();
		}

		/// <summary>
		/// Takes the previous state off the history; false if there is none.
		/// </summary>
		internal bool PopPrevious(out CacheKey key)
		{
			key = default(CacheKey);
			if (this.history.Count == 0) return false;
			key = this.history[this.history.Count - 1];
			this.history.RemoveAt(this.history.Count - 1);
			return true;
		}

		internal bool HistoryContains(CacheKey key)
		{
			return this.history.Contains(key);
		}

		/// <summary>
		/// The state that going back returns to.
		/// </summary>
		public CacheKey GetPreviousState()
		{
			if (this.history.Count == 0) return default(CacheKey);
			return this.history[this.history.Count - 1];
		}
		/// <summary>The state shown now (the page registry's per-frame updates and the back key ask it).</summary>
		public CacheKey f() => this.GetCurrent();

		/// <summary>
		/// True when there is a state to go back to.
		/// </summary>
		public bool HasPreviousState()
		{
			return this.history.Count > 0;
		}
		public bool h() => this.HasCurrent();
	}
}
