/*
 * Shows and edits the game-pad cursor's settings. HandleData fills every control from
 * cursor.GetSettings, and RefreshEnabled then passes each control a flag derived from those
 * settings. Each change handler reads the settings, changes one field or calls one cursor setter,
 * and refreshes the flags. Turning controllers on starts a two-second window held in checkUntil.
 * OnClose uses that window to notice controllers switched off again, then resets the toggle and
 * may show a message.
 */
using System;
using App.CameraWindows;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Menus
{
	public class ControllerOptionsPanel : ControllerOptionsMenu
	{
		private GamePadCursor cursor;

		private cp.bsw backHandler;

		/// <summary>
		/// Deadline set two seconds after controllers are enabled; null means no check is pending.
		/// </summary>
		private DateTime? checkUntil;

		public ControllerOptionsPanel(Context context, GamePadCursor gamePadCursor, cp.bsw back) : base(context)
		{
			cursor = gamePadCursor;
			backHandler = back;
		}

		public override void HandleData(object data)
		{
			// Without a cursor, only a log entry is made and no control is filled.
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			GamePadCursor.Settings settings = cursor.GetSettings();
			useControllersToggle.a(2, "Common_NoYesList");
			useControllersToggle.A(settings.ControllersEnabled, 0);
			// On Xbox, controllers are forced on and saved, and the toggle is set to 1 before ay()
			// is called.
			if (Platform2.IsXbox())
			{
				if (!settings.ControllersEnabled)
				{
					settings.ControllersEnabled = true;
					cursor.SetSettings(ref settings);
				}
				useControllersToggle.A(1, 1);
				useControllersToggle.ay();
			}
			sticksEnabledToggle.a(2, "Common_NoYesList");
			sticksEnabledToggle.A(settings.SticksEnabled, 0);
			stickSensitivitySlider.A(1f, 25f, 1f, 0.1f);
			stickSensitivitySlider.A(settings.StickSensitivity, false);
			// Value labels use N2, so 2.5 shows as "2.50".
			stickSensitivitySlider.B(settings.StickSensitivity.ToString("N2"));
			repeatSpeedSlider.A(0.5f, 1.5f, 0.1f, 0.01f);
			repeatSpeedSlider.A(settings.ButtonRepeatSpeed, false);
			repeatSpeedSlider.B(settings.ButtonRepeatSpeed.ToString("N2"));
			cursorSizeToggle.SetStrings(new string[]
			{
				"1",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8"
			});
			cursorAlphaSlider.A(0.1f, 1f, 0.1f, 0.025f);
			cursorAlphaSlider.A(settings.CursorAlpha, false);
			cursorShowToggle.E(true);
			cursorShowToggle.a(2, "Controllers_CursorShowList");
			cursorDirToggle.a(2, "Controllers_CursorDirList");
			// Cursor-specific values are loaded only when HasCursor is true; otherwise the type
			// toggle shows "System".
			if (cursor.HasCursor())
			{
				cursorTypeToggle.a(cursor.GetCursorNames());
				cursorTypeToggle.c(settings.CursorType);
				cursorSizeToggle.b(settings.CursorSize);
				cursorDirToggle.b(settings.CursorDir);
				cursorShowToggle.b(settings.CursorShowType);
			}
			else
			{
				cursorTypeToggle.B("System");
			}
			this.RefreshEnabled();
		}

		/// <summary>
		/// Cursor size, alpha, show and direction get HasCursor &amp;&amp; CursorType &gt; 0. The
		/// stick toggle follows ControllersEnabled, sensitivity needs both ControllersEnabled and
		/// SticksEnabled, and repeat speed needs ControllersEnabled.
		/// </summary>
		private void RefreshEnabled()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			GamePadCursor.Settings settings = cursor.GetSettings();
			cursorSizeToggle.A(cursor.HasCursor() && settings.CursorType > 0);
			((MenuItem)cursorAlphaSlider).A(cursor.HasCursor() && settings.CursorType > 0);
			cursorShowToggle.A(cursor.HasCursor() && settings.CursorType > 0);
			cursorDirToggle.A(cursor.HasCursor() && settings.CursorType > 0);
			sticksEnabledToggle.A(settings.ControllersEnabled);
			((MenuItem)stickSensitivitySlider).A(settings.ControllersEnabled && settings.SticksEnabled);
			((MenuItem)repeatSpeedSlider).A(settings.ControllersEnabled);
		}

		/// <summary>
		/// While a check is pending, disabled controllers reset the toggle to 0, refresh the flags
		/// and clear the check, so the message (shown when Yd.n() is true and Yd.af() false)
		/// appears once. Example: enabled at T, any call before T+2s keeps the check, and the first
		/// call after T+2s clears it.
		/// </summary>
		public override void OnClose()
		{
			if (checkUntil.HasValue)
			{
				if (cursor == null)
				{
					Log.h(null);
					checkUntil = null;
					return;
				}
				if (!cursor.GetSettings().ControllersEnabled)
				{
					checkUntil = null;
					useControllersToggle.A(0, 0);
					this.RefreshEnabled();
					if (Yd.n() && !Yd.af())
					{
						Yd.B("Controller Problem", "Sorry, your controller cannot be used by the game.\n\n[Reason: The thumbsticks are not centered]");
						return;
					}
				}
				else if (DateTime.Now > checkUntil.Value)
				{
					checkUntil = null;
					return;
				}
			}
		}

		public override void HandleMessage(Message message)
		{
		}

		/// <summary>
		/// Routes each control to its handler. Any other item counts only if mainWindow.A accepts
		/// it, and then ConfirmBack runs; false means not handled.
		/// </summary>
		public override bool HandleWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == useControllersToggle)
			{
				this.OnUseControllersChanged();
			}
			else if (item == sticksEnabledToggle)
			{
				this.OnSticksEnabledChanged();
			}
			else if (item == stickSensitivitySlider)
			{
				this.OnStickSensitivityChanged();
			}
			else if (item == repeatSpeedSlider)
			{
				this.OnRepeatSpeedChanged();
			}
			else if (item == cursorTypeToggle)
			{
				this.OnCursorTypeChanged();
			}
			else if (item == cursorSizeToggle)
			{
				this.OnCursorSizeChanged();
			}
			else if (item == cursorAlphaSlider)
			{
				this.OnCursorAlphaChanged();
			}
			else if (item == cursorDirToggle)
			{
				this.OnCursorDirChanged();
			}
			else if (item == cursorShowToggle)
			{
				this.OnCursorShowChanged();
			}
			else
			{
				if (mainWindow == null || !mainWindow.A(item))
				{
					return false;
				}
				this.ConfirmBack();
			}
			return true;
		}

		private void OnUseControllersChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			GamePadCursor.Settings settings = cursor.GetSettings();
			settings.ControllersEnabled = useControllersToggle.Bf();
			cursor.SetSettings(ref settings);
			// Enabling starts the two-second check; disabling cancels it.
			if (settings.ControllersEnabled)
			{
				checkUntil = new DateTime?(DateTime.Now.AddSeconds(2.0));
			}
			else
			{
				checkUntil = null;
			}
			this.RefreshEnabled();
		}

		private void OnSticksEnabledChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			GamePadCursor.Settings settings = cursor.GetSettings();
			settings.SticksEnabled = sticksEnabledToggle.Bf();
			cursor.SetSettings(ref settings);
			this.RefreshEnabled();
		}

		private void OnStickSensitivityChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			GamePadCursor.Settings settings = cursor.GetSettings();
			settings.StickSensitivity = stickSensitivitySlider.J();
			cursor.SetSettings(ref settings);
			// The label is reformatted from the stored value.
			stickSensitivitySlider.B(settings.StickSensitivity.ToString("N2"));
		}

		private void OnRepeatSpeedChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			GamePadCursor.Settings settings = cursor.GetSettings();
			settings.ButtonRepeatSpeed = repeatSpeedSlider.J();
			cursor.SetSettings(ref settings);
			repeatSpeedSlider.B(settings.ButtonRepeatSpeed.ToString("N2"));
		}

		private void OnCursorTypeChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			// The toggle index is narrowed to sbyte. RefreshEnabled then rereads the settings, so
			// the CursorType stored by the setter decides the cursor flags.
			cursor.SetCursorType((sbyte)cursorTypeToggle.Br());
			this.RefreshEnabled();
		}

		private void OnCursorSizeChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			cursor.SetCursorSize(cursorSizeToggle.BG());
			this.RefreshEnabled();
		}

		private void OnCursorAlphaChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			cursor.SetCursorAlpha(cursorAlphaSlider.J());
			this.RefreshEnabled();
		}

		private void OnCursorDirChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			cursor.SetCursorDir(cursorDirToggle.BG());
			this.RefreshEnabled();
		}

		private void OnCursorShowChanged()
		{
			if (cursor == null)
			{
				Log.h(null);
				return;
			}
			cursor.SetCursorShowType(cursorShowToggle.BG());
			this.RefreshEnabled();
		}

		/// <summary>
		/// Ignores value and always reports allowed.
		/// </summary>
		public void GetAllowed(bool value, out bool allowed)
		{
			allowed = true;
		}

		public void ConfirmBack()
		{
			// A backHandler returning true consumes the action; null or false falls through to
			// Yd.A().
			if (backHandler == null || !backHandler())
			{
				Yd.A();
			}
		}
	}
}
