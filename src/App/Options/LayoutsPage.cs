using System.IO;
using App.Menus;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Table layouts page of the options manager (aeM): the table sets found in the sets folder;
	/// the one chosen becomes the table and the board is made again.
	/// </summary>
	public class LayoutsPage : ListPageLayout
	{
		private bL sets;
		private cQ.btd refreshBoard;
		private cp.bsw back;
		private string note;

		public LayoutsPage(Context context, bL sets, cQ.btd refreshBoard, cp.bsw back, string note)
			: base(context, "Layouts", "Table Layouts", "Use this table", MenuItem.MenuItemKind.List)
		{
			this.sets = sets;
			this.refreshBoard = refreshBoard;
			this.back = back;
			this.note = note;
		}

		/// <summary>Shown: the sets are listed with the current one chosen.</summary>
		public override void OnNotify(object data)
		{
			NoteLabel?.SetText(note ?? "");
			if (ItemsList == null || sets == null) {
				return;
			}
			ItemsList.A(sets.aFq.Count, -1, new WindowInput.bno(GetSetLabel));
			ShowCurrent();
		}

		private string GetSetLabel(int index, MenuItem item)
		{
			if (index < 0 || index >= sets.aFq.Count) {
				return "";
			}
			return Path.GetFileNameWithoutExtension(sets.aFq[index]);
		}

		private void ShowCurrent()
		{
			if (ItemsList == null || sets == null) {
				return;
			}
			int current = Platform2.IsMobileDetected() ? (Platform2.IsTabletDetected() ? sets.aFR.CurSetTablet : sets.aFR.CurSetPhone) : sets.aFR.CurSetDesktop;
			if (current >= 0 && current < sets.aFq.Count) {
				ItemsList.A(current, 0, 0);
			}
		}

		/// <summary>The table set changed: the board is made again and the list follows.</summary>
		public void j()
		{
			refreshBoard?.Invoke(false);
			ShowCurrent();
		}

		/// <summary>Makes the set chosen in the list the table.</summary>
		public void UseSelected()
		{
			if (ItemsList == null || sets == null) {
				return;
			}
			int index = ItemsList.bA();
			if (index < 0 || index >= sets.aFq.Count) {
				return;
			}
			if (Platform2.IsMobileDetected()) {
				sets.A(index);
			} else {
				sets.a(index);
			}
			j();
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
				UseSelected();
			} else if (item == ItemsList) {
				if (change != null && change.BeI == 1) {
					UseSelected();
				}
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				if (back == null || !back()) {
					Yd.A();
				}
			} else {
				return false;
			}
			return true;
		}
	}
}
