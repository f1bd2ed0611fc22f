using App.Menus;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Players page of the user manager (bk): plays as a saved player, or makes a new one with a
	/// name and a country (picked on the country page) and plays as it. The session loads the
	/// player (bk.bsd) and the main menu opens.
	/// </summary>
	public class PlayersPage : PlayersLayout
	{
		private bk users;
		private string[] names = new string[0];
		private string country;
		private string typedName;

		public PlayersPage(WindowInput input, Context context, bk userManager)
			: base(input, context)
		{
			users = userManager;
		}

		/// <summary>Shown: the saved players are listed.</summary>
		public override void OnNotify(object data)
		{
			names = users.GetPlayerNames();
			if (PlayersList != null) {
				PlayersList.A(names.Length, -1, new WindowInput.bno(GetPlayerLabel));
				if (names.Length > 0) {
					PlayersList.A(0, 0, 0);
				}
			}
			PlayButton?.A(names.Length > 0);
			// Back from the country page: the name typed before it is put back.
			if (typedName != null) {
				NameEdit?.SetText(typedName);
				typedName = null;
			}
			ShowCountry();
		}

		private string GetPlayerLabel(int index, MenuItem item)
		{
			if (index < 0 || index >= names.Length) {
				return "";
			}
			return names[index];
		}

		/// <summary>The country picked on the country page for the new player.</summary>
		public void SetCountry(string code)
		{
			country = code;
		}

		private void ShowCountry()
		{
			if (CountryButton == null) {
				return;
			}
			CountryButton.SetText(StringUtil.A(country) ? "Country" : users.GetCountryName(country));
		}

		/// <summary>Plays as the player chosen in the list.</summary>
		public void PlaySelected()
		{
			if (PlayersList == null) {
				return;
			}
			int index = PlayersList.bA();
			if (index < 0 || index >= names.Length) {
				return;
			}
			users.Play(names[index], null, Yd);
		}

		/// <summary>Makes a new player from the name and the country, and plays as it.</summary>
		public void CreatePlayer()
		{
			string name = NameEdit?.Text?.Trim();
			if (StringUtil.A(name)) {
				Yd.A((LocalizedText)null, new LocalizedText("Please enter a name first."));
				return;
			}
			if (StringUtil.A(country)) {
				Yd.A((LocalizedText)null, Localizer.B("Country_PleaseSelectACountryFirst", "Please select a country first", false));
				return;
			}
			users.Play(name, country, Yd);
		}

		/// <summary>Before a game starts: the flag pictures are let go unless they are kept.</summary>
		public void E()
		{
			users.ReleaseFlags();
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == PlayButton) {
				PlaySelected();
			} else if (item == PlayersList) {
				// A double click (BeI 1) plays, as the country list confirms.
				if (change != null && change.BeI == 1) {
					PlaySelected();
				}
			} else if (item == CountryButton) {
				typedName = NameEdit?.Text;
				Yd.A(CountryFlags.CacheKey, null);
			} else if (item == CreateButton) {
				CreatePlayer();
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				// Back: the player the menus were opened for plays on.
				users.Play(users.GetCurrentPlayerName(), null, Yd);
			} else {
				return false;
			}
			return true;
		}
	}
}
