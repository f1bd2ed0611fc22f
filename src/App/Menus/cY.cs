using System.Collections.Generic;
using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Awards page (AWAR): every award that is not hidden, with the level reached, what the next
	/// level asks for and how far it is, best first.
	/// </summary>
	public class cY : AwardsLayout
	{
		private AwardManager awards;

		public cY(Context context, AwardManager awardManager)
			: base(context)
		{
			awards = awardManager;
			Common.Log.B(awards != null, "No awards.");
		}

		/// <summary>Shown: the awards are listed again.</summary>
		public override void OnNotify(object data)
		{
			if (AwardsText == null) {
				return;
			}
			List<AwardManager.AwardTask> tasks = awards.GetSortedTasks();
			string text = "";
			for (int i = 0; i < tasks.Count; i++) {
				AwardManager.AwardTask task = tasks[i];
				if (task.IsHidden && task.Level2 == AwardManager.Level.Locked) {
					continue;
				}
				text += task.GetTitle() + " (" + GetLevelName(task.Level2) + "): " + task.NextText;
				if (task.Level2 < AwardManager.Level.Gold) {
					text += " - " + task.Progress.ToString() + "%";
				}
				text += "\n";
			}
			AwardsText.SetText(text);
		}

		public static string GetLevelName(AwardManager.Level level)
		{
			switch (level) {
			case AwardManager.Level.Unlocked:
				return Localizer.D("Awards_LevelUnlocked")?.GetText();
			case AwardManager.Level.Bronze:
				return Localizer.D("Awards_LevelBronze")?.GetText();
			case AwardManager.Level.Silver:
				return Localizer.D("Awards_LevelSilver")?.GetText();
			case AwardManager.Level.Gold:
				return Localizer.D("Awards_LevelGold")?.GetText();
			default:
				return Localizer.D("Awards_LevelLocked")?.GetText();
			}
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		/// <summary>The window's back button returns to the previous page.</summary>
		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
				return true;
			}
			return false;
		}
	}
}
