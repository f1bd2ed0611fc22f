using Common;
using App.Pictures;
namespace App.CameraWindows
{
	/// <summary>
	/// The log window's page: the log file's lines in a scrolling text panel where lines can be
	/// selected, and the buttons copy the selected lines, copy all, clear, and go back.
	/// </summary>
	public class LogWindow : LogWindowController
	{
		public LogWindow(Context context) : base(context)
		{
		}

		/// <summary>The log text as the panel that shows it.</summary>
		public ScrollingTextPanel LogPanel => LogTextBox as ScrollingTextPanel;

		/// <summary>
		/// The layout's text box is replaced by a scrolling text panel of the same place and size.
		/// </summary>
		public override bool Start(WindowInput input)
		{
			if (!base.Start(input) || LogTextBox == null) return false;
			ScrollingTextPanel panel = ScrollingTextPanel.ReplaceItem(LogTextBox);
			panel.SetSelectable(true);
			LogTextBox = panel;
			return true;
		}

		public override void OnAttached(object data)
		{
			if (LogPanel != null && Log.FilePath != null) LogPanel.SetNumbered(Log.FilePath);
		}

		public override bool OnItemChanged(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (LogPanel == null) return false;
			if (item == CopySelectionButton || item == CopyAllButton) {
				string text = item == CopyAllButton ? LogPanel.GetText() : LogPanel.GetSelectedText();
				if (StringUtil.HasContent(text)) ClipboardUtil.SetText(text);
			} else if (item == ClearButton) {
				LogPanel.ClearText();
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
