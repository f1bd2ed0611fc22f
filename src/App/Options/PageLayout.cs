using App.CameraWindows;
using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// The steps every generated page layout repeats: a collection on a desktop, a 640x480 window
	/// with an optional title bar and back button, and items in the look the other generated pages
	/// give them (font "Main", a light tint, a text key when the language file has one).
	/// </summary>
	internal static class PageLayout
	{
		/// <summary>
		/// Adds a collection to the desktop, or to the input's default desktop when none is given.
		/// Returns null, after logging, when there is no input, desktop or collection.
		/// </summary>
		public static Collection AddCollection(WindowInput input, Desktop desktop, string name)
		{
			if (input == null) {
				Log.Error("No mwinp");
				return null;
			}
			Desktop target = desktop;
			if (target == null) {
				target = input.GetDefaultDesktop();
				if (target == null) {
					Log.Error("Could not get default desktop");
					return null;
				}
			}
			Collection collection = target.AddCollection(name);
			if (collection == null) {
				Log.Error("Could not create collection '" + name + "'");
				return null;
			}
			collection.SetLayout(input.GetLayout());
			return collection;
		}

		/// <summary>
		/// Adds the page window. A title shows a title bar; back adds the title bar's back button,
		/// which the window reports as its hide button.
		/// </summary>
		public static Window AddWindow(Collection collection, string name, string title, string titleKey, bool back, float width, float height)
		{
			if (collection == null) {
				Log.Error("No collection");
				return null;
			}
			Window.WindowOptions options = new Window.WindowOptions() {
				Kind = Window.WindowKind.Standard,
				AutoX = 0.0f,
				AutoY = 0.0f,
				Width = width,
				Height = height,
				DragMode = Window.DragMode.None,
				ShowHideButton = back,
				ShowExtraButton = false,
				ShowTitleBar = title != null,
				FrameTextureKey = title != null ? "MWIN_TEXBUT_DEFAULT" : "MWIN_TEXBUT_NONE",
				HideTextureKey = back ? "MWIN_TEXBUT_DEFAULT" : null,
				ExtraTextureKey = null,
				TextureKey = title != null ? "MWIN_TEXBUT_DEFAULT" : "MWIN_TEXBUT_NONE",
				FontKey = "Main",
				TitleSource = title,
				HideButtonText = back ? "Back" : null,
				ExtraButtonText = null,
				TitleKey = titleKey,
				HideButtonKey = back ? "Common_ButtonGoBack" : null,
				ExtraButtonKey = null
			};
			Window window = collection.AddWindow(name, ref options);
			if (window == null) {
				Log.Error("Could not add window");
				return null;
			}
			window.SetTint(1.0f, 1.0f, 1.0f, 0.7f);
			window.SetButtonScaleXY(1.0f, 1.0f);
			window.SetAnchor(FontFace.Alignment.Center);
			window.SetScrollRange(0, 0);
			return window;
		}

		/// <summary>
		/// Adds one item to the window's first group. A text key replaces the text when the
		/// language has it. A failed add clears ok.
		/// </summary>
		public static MenuItem AddItem(Window window, string id, MenuItem.MenuItemKind kind, string text, string textKey, float x, float y, float w, float h, ref bool ok)
		{
			if (window == null) {
				ok = false;
				return null;
			}
			MenuItem item = window.GetFirstGroup().AddItem(id, kind, "MWIN_TEXBUT_DEFAULT", text, x, y, w, h);
			if (item == null) {
				Log.Error("Could not add item '" + id + "'");
				ok = false;
				return null;
			}
			item.SetGroupName("Main");
			item.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
			item.SetTextScale(1.0f, 1.0f);
			if (kind == MenuItem.MenuItemKind.Label || kind == MenuItem.MenuItemKind.Display) {
				item.SetAlignment(FontFace.Alignment.Left);
			} else if (kind == MenuItem.MenuItemKind.TextBox || kind == MenuItem.MenuItemKind.List) {
				item.SetAlignment(FontFace.Alignment.TopLeft);
			} else {
				item.SetAlignment(FontFace.Alignment.Center);
			}
			if (kind == MenuItem.MenuItemKind.Label) {
				item.SetPassive(true);
			}
			if (textKey != null) {
				item.SetHelpKey(textKey);
			}
			return item;
		}

		/// <summary>Adds a slider to the window's first group. A failed add clears ok.</summary>
		public static OptionSlider AddSlider(Window window, string id, string text, float x, float y, float w, float h, ref bool ok)
		{
			if (window == null) {
				ok = false;
				return null;
			}
			OptionSlider slider = window.GetFirstGroup().AddSlider(id, "MWIN_TEXBUT_DEFAULT", text, x, y, w, h);
			if (slider == null) {
				Log.Error("Could not add slider '" + id + "'");
				ok = false;
				return null;
			}
			slider.SetGroupName("Main");
			slider.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
			slider.SetTextScale(0.9f, 0.9f);
			((MenuItem)slider).SetAlignment(FontFace.Alignment.Left);
			return slider;
		}
	}
}
