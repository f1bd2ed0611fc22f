using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Videos page (VIDS): lists the tutorial or sample recordings and plays the chosen one in
	/// the replay player, whose page (PLYR) opens once it is loaded.
	/// </summary>
	public class cl : VideosLayout
	{
		private GameSession session;
		private SavedGameList videos;

		public cl(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
			videos = new SavedGameList(game);
		}

		/// <summary>Shown: the button counts as visited and the list is filled.</summary>
		public override void OnNotify(object data)
		{
			if (session.b(false).ClickedVideoButton < 0) {
				session.b(false).ClickedVideoButton = 0;
			}
			if (KindChoice != null) {
				KindChoice.SetStrings(2, new string[] { "Tutorials", "Samples" });
				KindChoice.SetValue(session.b(false).VideosType, OnKindChanged, false);
			}
			RefreshList();
		}

		private ReplayPlayer.GameSource GetSource()
		{
			return session.b(false).VideosType == 1 ? ReplayPlayer.GameSource.Intro : ReplayPlayer.GameSource.Normal;
		}

		public void RefreshList()
		{
			videos.Populate(GetSource(), false);
			if (VideosList != null) {
				VideosList.A(videos.Count(), -1, new WindowInput.bno(GetVideoLabel));
			}
			if (PlayButton != null) {
				PlayButton.A(videos.Count() > 0);
			}
		}

		private string GetVideoLabel(int index, MenuItem item)
		{
			ReplayPlayer.SetupOptions entry = videos.EntryAt(index);
			return entry == null ? "" : entry.Description;
		}

		private void OnKindChanged(MenuItem item)
		{
			session.b(false).VideosType = item.BG();
			RefreshList();
		}

		/// <summary>Plays the chosen recording; the player page opens when it is loaded.</summary>
		public void PlaySelected()
		{
			if (VideosList == null) {
				return;
			}
			ReplayPlayer.SetupOptions entry = videos.EntryAt(VideosList.bA());
			if (entry == null) {
				return;
			}
			if (!session.R().Setup(entry, ReplayPlayer.PlaybackOrigin.FromMenu, OnPlaybackLoaded)) {
				Yd.a("Sorry", "Could not play the video.");
			}
		}

		private void OnPlaybackLoaded()
		{
			Yd.A(App.Options.MainMenuScreen.StatePlayer, null);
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
			} else if (item == VideosList) {
				// A double click (BeI 1) plays the recording, as the country list confirms.
				if (change != null && change.BeI == 1) {
					PlaySelected();
				}
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
