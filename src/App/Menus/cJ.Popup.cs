using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Popup page (POPU). With BVR set it explains why an undo was refused at this undo level;
	/// "don't show again" turns that popup off in the options.
	/// </summary>
	public class cJ : PopupLayout
	{
		private GameSession session;

		/// <summary>The popup is about a refused undo.</summary>
		public bool BVR;

		public cJ(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		public override void OnNotify(object data)
		{
			if (BVR) {
				HeadingLabel?.SetText(Localizer.D("General_UndoMessageHeading")?.GetText());
				MessageText?.SetText(Localizer.D("General_UndoMessage")?.GetText());
			}
			if (HideButton != null) {
				HideButton.SetHidden(!BVR);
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
			if (item == OkButton) {
				Close();
			} else if (item == HideButton) {
				if (BVR) {
					session.b(false).Misc.ShowUndoPopup = false;
				}
				Close();
			} else {
				return false;
			}
			return true;
		}

		private void Close()
		{
			BVR = false;
			Yd.A();
		}
	}
}
