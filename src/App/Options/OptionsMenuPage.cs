using System.Collections.Generic;
using App.Menus;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Options menu of the options manager (aeK): the registered options pages (general, display,
	/// sounds) and the manager's other entries, each a button that opens its page. The page last
	/// opened is kept in the options.
	/// </summary>
	public class OptionsMenuPage : OptionsMenuLayout
	{
		/// <summary>One button of the menu: its text and the page it opens.</summary>
		public class Entry
		{
			public cp.F Title;
			public CacheKey Key;

			public Entry(cp.F title, CacheKey key)
			{
				Title = title;
				Key = key;
			}
		}

		private bK options;
		private List<cp.f> pages = new List<cp.f>();
		private List<Entry> entries = new List<Entry>();
		private List<Entry> shown = new List<Entry>();

		public OptionsMenuPage(Context context, bK optionsManager)
			: base(context)
		{
			options = optionsManager;
		}

		/// <summary>Registers an options page: it gets an entry and is shown through the manager.</summary>
		public void A(cp.f page)
		{
			if (page == null) {
				Log.e("No page.");
				return;
			}
			pages.Add(page);
		}

		/// <summary>The options pages registered, in order.</summary>
		public List<cp.f> GetPages()
		{
			return pages;
		}

		/// <summary>Adds one of the manager's other entries.</summary>
		public void AddEntry(string text, CacheKey key)
		{
			entries.Add(new Entry(new cp.F(text, null), key));
		}

		/// <summary>Shown: one button per page, registered pages first.</summary>
		public override void OnNotify(object data)
		{
			shown.Clear();
			for (int i = 0; i < pages.Count; i++) {
				shown.Add(new Entry(pages[i].bAs, pages[i].bAr));
			}
			shown.AddRange(entries);
			for (int i = 0; i < EntryCount; i++) {
				MenuItem button = EntryButtons[i];
				if (button == null) {
					continue;
				}
				if (i < shown.Count) {
					button.SetText(shown[i].Title.Key != null ? shown[i].Title.GetText() : shown[i].Title.Fallback);
					button.SetHidden(false);
				} else {
					button.SetHidden(true);
				}
			}
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			for (int i = 0; i < EntryCount && i < shown.Count; i++) {
				if (item == EntryButtons[i]) {
					options.OpenPage(shown[i].Key, Yd);
					return true;
				}
			}
			if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Stands for a registered options page with the page registry: the registry's calls go to
	/// the page's record.
	/// </summary>
	public class OptionPageHost : EventListener
	{
		private cp.f page;

		public OptionPageHost(Context context, cp.f page)
			: base(context)
		{
			this.page = page;
		}

		public override bool Initialize(WindowInput input)
		{
			return page.bAt != null && page.bAt(input);
		}

		public override void ClearControls()
		{
			page?.bAV?.Invoke();
		}

		public override void OnNotify(object data)
		{
			page.bAv?.Invoke(data);
		}

		public override void OnUpdate()
		{
			page.bAu?.Invoke();
		}

		public override void OnPageEvent(Message message)
		{
			page.bAU?.Invoke(message);
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			return page.bAT != null && page.bAT(item, change);
		}
	}
}
