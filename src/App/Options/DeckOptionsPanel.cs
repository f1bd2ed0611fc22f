using System;
using System.Collections.Generic;
using System.IO;
using App.CameraWindows;
using App.Menus;
using App.Pictures;
using CardsCore;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Card decks page of the deck manager (bn), over the generated DeckBuilderScreen layout: the
	/// decks in the game's deck folder to choose and load, the four-colour lock and the texture
	/// quality. Making, printing and uploading decks need the deck editor and online services the
	/// game does not have here: those buttons stay hidden, and unlock asks the store, which answers
	/// not paid.
	/// </summary>
	public class DeckOptionsPanel : DeckBuilderScreen
	{
		private bn decks;
		private List<string> deckNames = new List<string>();

		public DeckOptionsPanel(Context context, bn deckManager)
			: base(context)
		{
			decks = deckManager;
		}

		/// <summary>Shown: the deck list and the choices are set from the options.</summary>
		public override void OnNotify(object data)
		{
			bO.DecksOptions options = decks.GetDeckOptions().aGU;
			deckNames = GetDeckNames(options.CurDeckNameDesktop);
			if (SetButton != null) {
				SetButton.SetStrings(1, new string[] { "Card decks" });
			}
			if (DeckButton != null) {
				DeckButton.A(deckNames.Count, -1, new WindowInput.bno(GetDeckLabel));
				int current = deckNames.IndexOf(options.CurDeckNameDesktop);
				if (current >= 0) {
					DeckButton.A(current, 0, 0);
				}
			}
			if (FourColsLockToggle != null) {
				FourColsLockToggle.a(2, "Common_OffOnList");
				FourColsLockToggle.SetValue(options.LockFourCols, OnFourColsLockChanged, false);
			}
			if (TexQualToggle != null) {
				TexQualToggle.SetStrings(2, new string[] { "Normal", "Low" });
				TexQualToggle.SetValue(decks.GetSettings().aEW.aeJ.BoardTexQuality, OnTexQualChanged, false);
			}
			if (!decks.ShowFourColsLock()) {
				FourColsLockLabel?.SetHidden(true);
				FourColsLockToggle?.SetHidden(true);
				FourColsLockInfoButton?.SetHidden(true);
			}
			if (!decks.ShowTexQuality()) {
				TexQualLabel?.SetHidden(true);
				TexQualToggle?.SetHidden(true);
				TexQualNoteLabel?.SetHidden(true);
				TexQualInfoButton?.SetHidden(true);
			}
			NewButton?.SetHidden(true);
			EditButton?.SetHidden(true);
			DeleteButton?.SetHidden(true);
			PrintButton?.SetHidden(true);
			UploadButton?.SetHidden(true);
			UnlockButton?.SetHidden(decks.HasDecksPack());
		}

		/// <summary>
		/// The decks of the deck folder (one folder per deck), with the current deck always listed.
		/// </summary>
		public static List<string> GetDeckNames(string current)
		{
			List<string> names = new List<string>();
			if (Directory.Exists(CardResources.DecksFolder)) {
				foreach (string folder in Directory.GetDirectories(CardResources.DecksFolder)) {
					names.Add(Path.GetFileName(folder));
				}
			}
			if (!StringUtil.A(current) && !names.Contains(current)) {
				names.Add(current);
			}
			if (!names.Contains(bO.DefaultDeckName)) {
				names.Add(bO.DefaultDeckName);
			}
			names.Sort(StringComparer.OrdinalIgnoreCase);
			return names;
		}

		private string GetDeckLabel(int index, MenuItem item)
		{
			if (index < 0 || index >= deckNames.Count) {
				return "";
			}
			return deckNames[index];
		}

		private void OnFourColsLockChanged(MenuItem item)
		{
			bool locked = item.Bf();
			decks.GetDeckOptions().aGU.LockFourCols = locked;
			if (locked && !StringUtil.A(decks.LockMessage)) {
				Yd.A((LocalizedText)null, new LocalizedText(decks.LockMessage));
			}
		}

		private void OnTexQualChanged(MenuItem item)
		{
			decks.GetSettings().aEW.aeJ.BoardTexQuality = item.BG();
		}

		/// <summary>Loads the deck chosen in the list.</summary>
		public void LoadSelected()
		{
			if (DeckButton == null) {
				return;
			}
			int index = DeckButton.bA();
			if (index < 0 || index >= deckNames.Count) {
				return;
			}
			decks.LoadDeck(deckNames[index]);
		}

		public override bool A(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == LoadButton) {
				LoadSelected();
			} else if (item == DeckButton) {
				// A double click (BeI 1) loads the deck, as the country list confirms.
				if (change != null && change.BeI == 1) {
					LoadSelected();
				}
			} else if (item == FourColsLockInfoButton) {
				Yd.A(Localizer.D("Decks_FourColsLockText"), new LocalizedText(decks.LockMessage ?? ""));
			} else if (item == TexQualInfoButton) {
				Yd.A(Localizer.D("Decks_TexQualText"), Localizer.D("Decks_TexQualNote"));
			} else if (item == UnlockButton) {
				string message;
				if (!cD.RequestStore("buy", out message)) {
					Yd.a("Card Decks Pack", message);
				}
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				decks.Back(Yd);
			} else {
				return false;
			}
			return true;
		}
	}
}
