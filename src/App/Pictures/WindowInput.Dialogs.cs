namespace App.Pictures
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;
	using Tutorials;
	using MWindow = App.Pictures.Window;

	/// <summary>
	/// Dialogs: one window at a time over everything else, with a message, optional text entry or
	/// progress bar, and buttons that close it and report the choice.
	/// </summary>
	public partial class WindowInput
	{
		private const float DialogWidth = 420f;
		private const float DialogHeight = 190f;
		private const float DialogMargin = 10f;
		private const float DialogButtonHeight = 30f;

		private Collection dialogs;
		private MWindow dialogWindow;
		private DialogCallback dialogCallback;
		private bool dialogModal;
		private double dialogUntil;
		private MenuItem dialogMessage;
		private MenuItem dialogEdit;
		private MenuItem dialogProgress;
		private Vector2? nextDialogSize;
		private int[] dialogGeometry = new int[] { -1, -1, -1, -1 };
		private string[] nextChoiceLabels;

		/// <summary>
		/// Shows a dialog in place of any open one (which closes without a report).
		/// </summary>
		private void ShowDialog(LocalizedText title, LocalizedText message, string[] labels, DialogChoice[] choices, DialogCallback callback, bool modal, double seconds)
		{
			this.CloseDialog(DialogChoice.Cancel, false);
			if (this.dialogs == null)
			{
				this.dialogs = new Collection(this, null, "MWIN_DIALOG");
			}
			float width = DialogWidth;
			float height = DialogHeight;
			if (this.nextDialogSize.HasValue)
			{
				width = this.nextDialogSize.Value.X;
				height = this.nextDialogSize.Value.Y;
				this.nextDialogSize = null;
			}
			if (this.dialogGeometry[2] >= 0) width = this.dialogGeometry[2];
			if (this.dialogGeometry[3] >= 0) height = this.dialogGeometry[3];
			bool hasTitle = TextExtensions.HasText(title);
			MWindow.WindowOptions options = new MWindow.WindowOptions();
			options.Kind = MWindow.WindowKind.Dialog;
			options.AutoX = this.dialogGeometry[0] >= 0 ? this.dialogGeometry[0] : MWindow.AutoLeft;
			options.AutoY = this.dialogGeometry[1] >= 0 ? this.dialogGeometry[1] : MWindow.AutoTop;
			options.Width = width;
			options.Height = height;
			options.DragMode = MWindow.DragMode.None;
			options.ShowTitleBar = hasTitle;
			options.FrameTextureKey = "MWIN_TEXBUT_DEFAULT";
			options.TextureKey = "MWIN_TEXBUT_DEFAULT";
			options.FontKey = "Main";
			options.Anchor = FontFace.Alignment.Center;
			options.TintColour = new ColourRGBA(1f, 1f, 1f, 1f);
			this.dialogs.SetLayout(this.GetLayout());
			this.dialogWindow = this.dialogs.AddWindow("Dialog", ref options);
			if (this.dialogWindow == null)
			{
				Log.Error("Could not make a dialog");
				return;
			}
			if (hasTitle)
			{
				this.dialogWindow.TitleResource = title;
			}
			ButtonGroup group = this.dialogWindow.GetFirstGroup();
			int count = labels != null ? labels.Length : 0;
			float buttonsHeight = count > 0 ? DialogButtonHeight + DialogMargin : 0f;
			float messageHeight = height - DialogMargin * 2f - buttonsHeight;
			if (this.editPending != null) messageHeight -= DialogButtonHeight + DialogMargin;
			this.dialogMessage = group.AddItem("Message", MenuItem.MenuItemKind.TextBox, "MWIN_TEXBUT_NONE", null, DialogMargin, DialogMargin, width - DialogMargin * 2f, messageHeight);
			this.dialogMessage.SetFont("Main");
			this.dialogMessage.SetText(message);
			this.dialogMessage.SetPassive(true);
			if (this.editPending != null)
			{
				EditRequest request = this.editPending;
				this.editPending = null;
				this.dialogEdit = group.AddItem("Entry", MenuItem.MenuItemKind.EditBox, "MWIN_TEXBUT_DEFAULT", null, DialogMargin * 4f, DialogMargin + messageHeight + DialogMargin, width - DialogMargin * 8f, DialogButtonHeight);
				this.dialogEdit.SetFont("Main");
				this.dialogEdit.SetEditTarget(request.Target, request.MaxLength, request.Allowed, request.CharSet);
				this.dialogEdit.BeginEdit();
			}
			float buttonWidth = 120f;
			if (count > 0 && (buttonWidth + DialogMargin) * count - DialogMargin > width - DialogMargin * 2f)
			{
				buttonWidth = (width - DialogMargin * 2f - DialogMargin * (count - 1)) / count;
			}
			float rowWidth = (buttonWidth + DialogMargin) * count - DialogMargin;
			float x = width / 2f - rowWidth / 2f;
			float y = height - DialogMargin - DialogButtonHeight;
			for (int i = 0; i < count; i++)
			{
				MenuItem button = group.AddItem("Choice" + i.ToString(), MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", labels[i], x, y, buttonWidth, DialogButtonHeight);
				button.SetFont("Main");
				button.SetShrinkToFit(true);
				DialogChoice choice = choices[i];
				button.SetAction(() => this.CloseDialog(choice, true));
				if (i == 0) this.dialogWindow.SetFocusedButton(button);
				x += buttonWidth + DialogMargin;
			}
			this.dialogCallback = callback;
			this.dialogModal = modal;
			this.dialogUntil = seconds > 0.0 ? this.Clock.Time + seconds : 0.0;
			this.SuppressInput();
			this.RoutePointerMove();
			this.Redraw();
		}

		private class EditRequest
		{
			public Engine.StringHolder Target;
			public int MaxLength;
			public string Allowed;
			public MenuItem.bld CharSet;
		}
		private EditRequest editPending;

		private static LocalizedText ToText(string text)
		{
			return text != null ? new LocalizedText(text) : null;
		}

		private static string YesText()
		{
			return TextExtensions.TextOrNull(Localizer.GetListItem("Common_NoYesList", 1)) ?? "Yes";
		}

		private static string NoText()
		{
			return TextExtensions.TextOrNull(Localizer.GetListItem("Common_NoYesList", 0)) ?? "No";
		}

		/// <summary>
		/// Closes the dialog; with notify the callback gets the choice.
		/// </summary>
		public void CloseDialog(DialogChoice choice, bool notify)
		{
			if (this.dialogWindow == null) return;
			if (this.dialogEdit != null && this.dialogEdit.EditActive)
			{
				this.dialogEdit.EndEdit(choice == DialogChoice.Yes ? 1 : 0);
			}
			DialogCallback callback = this.dialogCallback;
			this.dialogCallback = null;
			this.dialogWindow = null;
			this.dialogMessage = null;
			this.dialogEdit = null;
			this.dialogProgress = null;
			this.dialogUntil = 0.0;
			this.dialogModal = false;
			this.dialogs.Release();
			this.SuppressInput();
			this.RoutePointerMove();
			this.Redraw();
			if (notify && callback != null)
			{
				callback(choice);
			}
		}

		private void UpdateDialog()
		{
			if (this.dialogWindow != null && this.dialogUntil > 0.0 && this.Clock.Time >= this.dialogUntil)
			{
				this.CloseDialog(DialogChoice.Cancel, true);
			}
		}

		/// <summary>True while a dialog is shown.</summary>
		public bool IsDialogOpen()
		{
			return this.dialogWindow != null;
		}
		public bool af() => this.IsDialogOpen();
		public bool H() => this.IsDialogOpen();

		/// <summary>True while a dialog takes all input.</summary>
		public bool IsModal()
		{
			return this.dialogWindow != null && this.dialogModal;
		}

		public MWindow GetDialogWindow()
		{
			return this.dialogWindow;
		}
		public MWindow aM() => this.GetDialogWindow();

		public Collection GetDialogCollection()
		{
			return this.dialogs;
		}
		public Collection ab() => this.GetDialogCollection();

		/// <summary>The list of the dialog, if it has one.</summary>
		public MenuItem GetDialogList()
		{
			if (this.dialogWindow == null) return null;
			foreach (MenuItem item in this.dialogWindow.GetFirstGroup().Items)
			{
				if (item.Kind == MenuItem.MenuItemKind.List) return item;
			}
			return null;
		}
		public MenuItem aD() => this.GetDialogList();

		public void ai() => this.CloseDialog(DialogChoice.Cancel, false);
		public void ak() => this.CloseDialog(DialogChoice.Cancel, false);

		/// <summary>
		/// Puts the focus on the dialog's first button.
		/// </summary>
		public void FocusDialog()
		{
			if (this.dialogWindow == null || this.dialogWindow.FocusedButton == null) return;
			Vector2 centre = this.dialogWindow.FocusedButton.Bounds.Centre;
			this.Camera.CentreOn(ref centre);
		}
		public void q() => this.FocusDialog();

		/// <summary>
		/// Fades the dialog: alpha 0..1.
		/// </summary>
		public void SetDialogAlpha(float alpha)
		{
			if (this.dialogWindow == null) return;
			this.dialogWindow.SetOverrideAlpha(alpha);
			foreach (MenuItem item in this.dialogWindow.GetFirstGroup().Items)
			{
				item.SetAlpha(alpha);
			}
		}
		public void C(float alpha) => this.SetDialogAlpha(alpha);

		/// <summary>
		/// The size of the next dialog.
		/// </summary>
		public void SetNextDialogSize(float width, float height)
		{
			this.nextDialogSize = new Vector2(width, height);
		}
		public void C(float width, float height) => this.SetNextDialogSize(width, height);

		/// <summary>
		/// Position and size of dialogs until changed, across then down (left, width, top, height):
		/// -1 keeps a part, -2 returns it to the default.
		/// </summary>
		public void SetDialogGeometry(int x, int width, int y, int height)
		{
			int[] values = new int[] { x, y, width, height };
			for (int i = 0; i < 4; i++)
			{
				if (values[i] == -2) this.dialogGeometry[i] = -1;
				else if (values[i] != -1) this.dialogGeometry[i] = values[i];
			}
		}
		public void B(int x, int width, int y, int height) => this.SetDialogGeometry(x, width, y, height);

		/// <summary>
		/// A message with an OK button.
		/// </summary>
		public void ShowMessage(LocalizedText title, LocalizedText message)
		{
			this.ShowDialog(title, message, new string[] { "OK" }, new DialogChoice[] { DialogChoice.Yes }, null, true, 0.0);
		}
		public void A(LocalizedText title, LocalizedText message) => this.ShowMessage(title, message);
		public void A(LocalizedText message) => this.ShowMessage(null, message);
		public void A(string title, string message) => this.ShowMessage(ToText(title), ToText(message));
		public void a(string title, string message) => this.ShowMessage(ToText(title), ToText(message));
		public void B(string title, string message) => this.ShowMessage(ToText(title), ToText(message));
		public void C(string title, string message) => this.ShowMessage(ToText(title), ToText(message));
		public void B(string message) => this.ShowMessage(null, ToText(message));
		public void b(string message) => this.ShowMessage(null, ToText(message));

		/// <summary>
		/// A message with an OK button that reports Yes when closed.
		/// </summary>
		public void ShowMessage(string title, string message, DialogCallback callback)
		{
			this.ShowDialog(ToText(title), ToText(message), new string[] { "OK" }, new DialogChoice[] { DialogChoice.Yes }, callback, true, 0.0);
		}
		public void A(string title, string message, DialogCallback callback) => this.ShowMessage(title, message, callback);

		/// <summary>
		/// A message without buttons, closed by ak() or ai() (a wait box).
		/// </summary>
		public void ShowWait(string title, string message)
		{
			this.ShowDialog(ToText(title), ToText(message), new string[0], new DialogChoice[0], null, true, 0.0);
		}
		public void b(string title, string message) => this.ShowWait(title, message);

		/// <summary>
		/// A Yes/No question.
		/// </summary>
		public void Ask(string title, string message, DialogCallback callback)
		{
			this.ShowDialog(ToText(title), ToText(message), new string[] { YesText(), NoText() }, new DialogChoice[] { DialogChoice.Yes, DialogChoice.No }, callback, true, 0.0);
		}
		public void B(string title, string message, DialogCallback callback) => this.Ask(title, message, callback);

		/// <summary>
		/// An OK/Cancel question; SetChoiceLabels names its two buttons instead.
		/// </summary>
		public void Confirm(string title, string message, DialogCallback callback)
		{
			string[] labels = this.nextChoiceLabels ?? new string[] { "OK", "Cancel" };
			this.nextChoiceLabels = null;
			this.ShowDialog(ToText(title), ToText(message), new string[] { labels[0], labels[1] }, new DialogChoice[] { DialogChoice.Yes, DialogChoice.Cancel }, callback, true, 0.0);
		}
		public void b(string title, string message, DialogCallback callback) => this.Confirm(title, message, callback);

		/// <summary>
		/// The labels of the buttons of the next three-choice or OK/Cancel dialog (Yes, No, Cancel).
		/// </summary>
		public void SetChoiceLabels(string first, string second, string third)
		{
			this.nextChoiceLabels = new string[] { first ?? "<", second ?? ">", third ?? "OK" };
		}
		public void a(string first, string second, string third) => this.SetChoiceLabels(first, second, third);

		/// <summary>
		/// A dialog with three choices labelled by SetChoiceLabels.
		/// </summary>
		public void AskThree(string title, string message, DialogCallback callback)
		{
			string[] labels = this.nextChoiceLabels ?? new string[] { YesText(), NoText(), "Cancel" };
			this.nextChoiceLabels = null;
			this.ShowDialog(ToText(title), ToText(message), labels, new DialogChoice[] { DialogChoice.Yes, DialogChoice.No, DialogChoice.Cancel }, callback, true, 0.0);
		}
		public void C(string title, string message, DialogCallback callback) => this.AskThree(title, message, callback);

		/// <summary>
		/// A message that closes by itself after seconds, with an OK button when asked.
		/// </summary>
		public void ShowNotice(LocalizedText title, LocalizedText message, double seconds, bool withButton)
		{
			string[] labels = withButton ? new string[] { "OK" } : new string[0];
			DialogChoice[] choices = withButton ? new DialogChoice[] { DialogChoice.Yes } : new DialogChoice[0];
			this.ShowDialog(title, message, labels, choices, null, withButton, seconds);
		}
		public void A(LocalizedText title, LocalizedText message, double seconds, bool withButton) => this.ShowNotice(title, message, seconds, withButton);
		public void A(string title, string message, double seconds, bool withButton) => this.ShowNotice(ToText(title), ToText(message), seconds, withButton);

		/// <summary>
		/// Asks for a text: the entry edits value (at most maxLength characters, of the allowed
		/// ones and the character set); OK reports Yes.
		/// </summary>
		public void AskText(string title, string message, Engine.StringHolder value, DialogCallback callback, int maxLength, string allowed, MenuItem.bld charSet)
		{
			this.editPending = new EditRequest { Target = value, MaxLength = maxLength, Allowed = allowed, CharSet = charSet };
			this.ShowDialog(ToText(title), ToText(message), new string[] { "OK", "Cancel" }, new DialogChoice[] { DialogChoice.Yes, DialogChoice.Cancel }, callback, true, 0.0);
		}
		public void A(string title, string message, Engine.StringHolder value, DialogCallback callback, int maxLength, string allowed, MenuItem.bld charSet) => this.AskText(title, message, value, callback, maxLength, allowed, charSet);

		/// <summary>
		/// Shows progress 0..1 as a bar under the dialog's message.
		/// </summary>
		public void SetProgress(double progress)
		{
			if (this.dialogWindow == null || this.dialogMessage == null) return;
			if (progress < 0.0) progress = 0.0;
			if (progress > 1.0) progress = 1.0;
			Dimension area = this.dialogMessage.GetBoundsCopy();
			float y = area.Y + area.H - 12f;
			if (this.dialogProgress == null)
			{
				this.dialogProgress = this.dialogWindow.GetFirstGroup().AddItem("Progress", MenuItem.MenuItemKind.Label, this.Painter.GetTextureKey(TextureIds.TextureSlot.HorizontalThumb), null, area.X, y, 1f, 8f);
			}
			this.dialogProgress.SetRect(area.X, y, Math.Max(1f, area.W * (float)progress), 8f);
			this.Redraw();
		}
		public void A(double progress) => this.SetProgress(progress);

		/// <summary>
		/// A menu of entries, one button each; picking one closes the menu and runs it.
		/// </summary>
		public void ShowPopupMenu(List<bnd> entries)
		{
			if (entries == null || entries.Count == 0) return;
			float height = entries.Count * (DialogButtonHeight + DialogMargin) + DialogMargin;
			this.nextDialogSize = new Vector2(240f, height);
			this.ShowDialog(null, null, new string[0], new DialogChoice[0], null, true, 0.0);
			if (this.dialogWindow == null) return;
			this.dialogWindow.GetFirstGroup().RemoveItem(this.dialogMessage);
			this.dialogMessage = null;
			float y = DialogMargin;
			for (int i = 0; i < entries.Count; i++)
			{
				bnd entry = entries[i];
				MenuItem button = this.dialogWindow.GetFirstGroup().AddItem("Entry" + i.ToString(), MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", entry.Text, DialogMargin, y, 240f - DialogMargin * 2f, DialogButtonHeight);
				button.SetFont("Main");
				button.SetShrinkToFit(true);
				button.SetAction(() =>
				{
					this.CloseDialog(DialogChoice.Cancel, false);
					if (entry.Action != null) entry.Action();
				});
				if (i == 0) this.dialogWindow.SetFocusedButton(button);
				y += DialogButtonHeight + DialogMargin;
			}
		}
		public void A(List<bnd> entries) => this.ShowPopupMenu(entries);
	}
}
