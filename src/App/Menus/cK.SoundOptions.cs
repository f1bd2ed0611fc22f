using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Sound options page (SNDo, registered through the options manager): card sounds, menu
	/// music, game music and award sounds on or off, each with its volume. Game music and the
	/// award volume take effect at once; the others are read when the sound plays.
	/// </summary>
	public class cK : SoundOptionsLayout
	{
		private GameSession session;

		public cK(GameSession game, WindowInput input, Context context)
			: base(input, context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>Shown: the controls are set from the options.</summary>
		public override void OnNotify(object data)
		{
			UserOptionsManager.SoundOptions sounds = session.b(false).Sounds;
			if (CardSoundsValue != null) {
				CardSoundsValue.a(2, "Common_OffOnList");
				CardSoundsValue.SetValue(sounds.CardSoundsOn, OnCardSoundsChanged, false);
			}
			if (MenuSoundsValue != null) {
				MenuSoundsValue.a(2, "Common_OffOnList");
				MenuSoundsValue.SetValue(sounds.MenuSoundsOn, OnMenuSoundsChanged, false);
			}
			if (MusicValue != null) {
				MusicValue.a(2, "Common_OffOnList");
				MusicValue.SetValue(sounds.GameMusicOn, OnMusicChanged, false);
			}
			if (AwardSoundsValue != null) {
				AwardSoundsValue.a(2, "Common_OffOnList");
				AwardSoundsValue.SetValue(sounds.AwardsSoundsOn, OnAwardSoundsChanged, false);
			}
			SetVolume(CardSoundsVolume, sounds.CardSoundsVol);
			SetVolume(MenuSoundsVolume, sounds.MenuSoundsVol);
			SetVolume(MusicVolume, sounds.GameMusicVol100 / 100f);
			SetVolume(AwardSoundsVolume, sounds.AwardsSoundsVol);
		}

		private static void SetVolume(App.CameraWindows.OptionSlider slider, float volume)
		{
			if (slider == null) {
				return;
			}
			slider.SetRange(0f, 1f, 0.1f, 0.05f);
			slider.SetValue(volume, false);
		}

		private void OnCardSoundsChanged(MenuItem item)
		{
			session.b(false).Sounds.CardSoundsOn = item.Bf();
		}

		private void OnMenuSoundsChanged(MenuItem item)
		{
			session.b(false).Sounds.MenuSoundsOn = item.Bf();
		}

		/// <summary>Music is stopped or started at once, as the game over screen does.</summary>
		private void OnMusicChanged(MenuItem item)
		{
			session.b(false).Sounds.GameMusicOn = item.Bf();
			if (!session.b(false).Sounds.GameMusicOn) {
				session.s().StopGameMusic(false);
			} else if (session.v() == GameSession.GameState.Playing) {
				session.s().PlayGameMusic();
			}
		}

		private void OnAwardSoundsChanged(MenuItem item)
		{
			session.b(false).Sounds.AwardsSoundsOn = item.Bf();
			ApplyAwardVolume();
		}

		private void ApplyAwardVolume()
		{
			UserOptionsManager.SoundOptions sounds = session.b(false).Sounds;
			session.O().GetAwards().SetVolume(sounds.AwardsSoundsOn ? sounds.AwardsSoundsVol : 0.0f);
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			UserOptionsManager.SoundOptions sounds = session.b(false).Sounds;
			if (CardSoundsVolume != null && item == CardSoundsVolume) {
				sounds.CardSoundsVol = CardSoundsVolume.GetValue();
			} else if (MenuSoundsVolume != null && item == MenuSoundsVolume) {
				sounds.MenuSoundsVol = MenuSoundsVolume.GetValue();
			} else if (MusicVolume != null && item == MusicVolume) {
				sounds.GameMusicVol100 = (byte)(MusicVolume.GetValue() * 100f + 0.5f);
			} else if (AwardSoundsVolume != null && item == AwardSoundsVolume) {
				sounds.AwardsSoundsVol = AwardSoundsVolume.GetValue();
				ApplyAwardVolume();
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
