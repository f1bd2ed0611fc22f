using System.Collections.Generic;
using App.Menus;
using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Keys page of the options manager (aeO): what each key does, and the mouse controls.
	/// </summary>
	public class KeysPage : ListPageLayout
	{
		private cO.bsp getKeys;
		private cO.bsq showMouseControls;

		public KeysPage(Context context, cO.bsp getKeys, cO.bsq showMouseControls)
			: base(context, "Keys", "Keys", "Mouse controls", MenuItem.MenuItemKind.TextBox)
		{
			this.getKeys = getKeys;
			this.showMouseControls = showMouseControls;
		}

		/// <summary>Shown: one line per key.</summary>
		public override void OnNotify(object data)
		{
			if (ItemsList == null) {
				return;
			}
			List<cO.bso> keys = getKeys?.Invoke();
			string text = "";
			if (keys != null) {
				for (int i = 0; i < keys.Count; i++) {
					text += keys[i].GetAction() + ": " + keys[i].Keys + "\n";
				}
			}
			ItemsList.SetText(text);
			ActionButton?.SetHidden(showMouseControls == null);
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == ActionButton) {
				showMouseControls?.Invoke();
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
