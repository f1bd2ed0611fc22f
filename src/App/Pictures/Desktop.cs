namespace App.Pictures
{
	using System.Collections.Generic;
	using Common;
	using Tutorials;

	/// <summary>
	/// The surface a context's pages build their window collections on. Navigation, dialogs and
	/// the other screen-wide calls that pages make through it go to the window input.
	/// </summary>
	public class Desktop
	{
		public WindowInput Screen;
		public Context Owner;
		public List<Collection> Collections = new List<Collection>();
		/// <summary>The page whose windows are being built, or null.</summary>
		private EventListener builder;

		public Desktop(WindowInput input, Context owner)
		{
			this.Screen = input;
			this.Owner = owner;
		}

		public GameContext GameContext => this.Screen.Context;
		public GameContext WW => this.GameContext;

		/// <summary>
		/// Creates a collection; one with the same name is released and replaced.
		/// </summary>
		public Collection AddCollection(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				Log.Error("No collection name");
				return null;
			}
			for (int i = this.Collections.Count - 1; i >= 0; i--)
			{
				if (this.Collections[i].Name == name)
				{
					this.Collections[i].Release();
					this.Collections.RemoveAt(i);
				}
			}
			Collection collection = new Collection(this.Screen, this, name);
			collection.Listener = this.builder;
			if (this.builder != null)
			{
				// A page's collections show only while its state is current.
				collection.SetShown(this.Screen.IsCurrentPage(this.builder));
			}
			this.Collections.Add(collection);
			return collection;
		}
		public Collection CreateCollection(string name) => this.AddCollection(name);
		public Collection A(string name) => this.AddCollection(name);

		public Collection FindCollection(string name)
		{
			foreach (Collection collection in this.Collections)
			{
				if (collection.Name == name) return collection;
			}
			return null;
		}

		/// <summary>
		/// Marks the collections created until EndBuild as the page's own.
		/// </summary>
		internal void BeginBuild(EventListener page)
		{
			this.builder = page;
		}

		internal void EndBuild()
		{
			this.builder = null;
		}

		/// <summary>
		/// Shows the collections of one page and hides those of the others; collections without
		/// a page stay as they are.
		/// </summary>
		internal void ShowPage(EventListener page)
		{
			foreach (Collection collection in this.Collections)
			{
				if (collection.Listener != null)
				{
					collection.SetShown(page != null && collection.Listener == page);
				}
			}
		}

		public void RefreshText()
		{
			foreach (Collection collection in this.Collections)
			{
				collection.RefreshText();
			}
		}

		public void Relayout()
		{
			foreach (Collection collection in this.Collections)
			{
				collection.Relayout();
			}
		}
		public void E() => this.Relayout();

		public void Release()
		{
			foreach (Collection collection in this.Collections)
			{
				collection.Release();
			}
			this.Collections.Clear();
		}
		public void c() => this.Release();

		// Navigation, dialogs and state of the window input, as pages call them through their
		// desktop.
		public void A() => this.Screen.Back();
		public bool A(CacheKey key, object data) => this.Screen.OpenState(key, data);
		public bool A(CacheKey key, bool includePrevious) => this.Screen.IsStateOpen(key, includePrevious);
		public void A(sbyte state) => this.Screen.A(state);
		public void A(List<WindowInput.bnd> entries) => this.Screen.ShowPopupMenu(entries);
		public void A(string first, string second) => this.Screen.SetChoiceLabels(first, second, null);
		public void A(LocalizedText title, LocalizedText message) => this.Screen.A(title, message);
		public void A(LocalizedText message) => this.Screen.A(message);
		public void A(string title, string message, WindowInput.DialogCallback callback) => this.Screen.A(title, message, callback);
		public void A(string title, string message, Engine.StringHolder value, WindowInput.DialogCallback callback, int maxLength, string allowed, MenuItem.bld charSet) => this.Screen.A(title, message, value, callback, maxLength, allowed, charSet);
		public void a(string title, string message) => this.Screen.a(title, message);
		public void a(string previous, string next, string done) => this.Screen.a(previous, next, done);
		public void a() => this.Screen.a();
		public void B(string message) => this.Screen.B(message);
		public void B(string title, string message) => this.Screen.B(title, message);
		public void B(string title, string message, WindowInput.DialogCallback callback) => this.Screen.B(title, message, callback);
		public void B(int x, int width, int y, int height) => this.Screen.B(x, width, y, height);
		public GameContext.Layout B() => this.Screen.GetLayout();
		public void b(string title, string message) => this.Screen.b(title, message);
		public void b(string title, string message, WindowInput.DialogCallback callback) => this.Screen.b(title, message, callback);
		public void C(float alpha) => this.Screen.C(alpha);
		public void C(float width, float height) => this.Screen.C(width, height);
		public void C(string title, string message, WindowInput.DialogCallback callback) => this.Screen.C(title, message, callback);
		public bool n() => this.Screen.n();
		public bool af() => this.Screen.af();
		public bool H() => this.Screen.H();
		public bool S() => this.Screen.S();
		public CacheKey h() => this.Screen.h();
		public WindowInput.ItemMetrics k() => this.Screen.k();
		public Window aM() => this.Screen.aM();
		public MenuItem aD() => this.Screen.aD();
		public Desktop L() => this.Screen.L();
		public Collection ab() => this.Screen.ab();
		public void ai() => this.Screen.ai();
		public void ak() => this.Screen.ak();
		public void q() => this.Screen.q();
		public void t() => this.Screen.t();
	}
}
