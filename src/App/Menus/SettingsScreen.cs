using System.Collections.Generic;
using App.Options;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Menus
{
	/// <summary>Implements the windows for general settings.</summary>
	public class SettingsScreen : OptionsPage
	{
		/// <summary>Reference to the application.</summary>
		private GameSession session;

		/// <summary>Flag used to prevent displaying the game speed message multiple times.</summary>
		private bool speedMessageShown;

		/// <summary>Flag indicating whether the language menu was opened.</summary>
		private bool languageMenuOpen;

		/// <summary>Texture coordinates used to display the language flag.</summary>
		private Engine.TexCoords flagTexCoords;

		/// <summary>Creates a new window.</summary>
		/// <param name="game">The game.</param>
		/// <param name="engine">The window input.</param>
		/// <param name="soundEngine">The context.</param>
		public SettingsScreen(GameSession game, WindowInput engine, Context soundEngine)
			: base(engine, soundEngine)
		{
			// Every later method calls through session without a null check, so a missing game is
			// logged here at construction.
			session = game;
			Log.B(session != null, "No game.");
		}

		public override void OnReset()
		{
		}

		public override void OnMessage(Message base0Ev)
		{
		}

		/// <summary>Sets up the controls from the current settings.</summary>
		public override void OnSetState(object unused)
		{
			if (GameNamesValue != null)
			{
				// In this branch the list holds the single entry "English", index 0 is selected,
				// and the label, choice and help are all hidden.
				if (Localizer.C())
				{
					GameNamesValue.SetStrings(1, new string[] { "English" });    // Only English.
					GameNamesValue.b(0);
					GameNamesLabel?.CloseItem();                              // Other language names label.
					GameNamesValue.CloseItem();
					GameNamesHelp?.CloseItem();                               // Help for other language names.
				}
				else
				{
					// Index 0 is the current language name and index 1 is English, matching the
					// ShowGameNamesInEnglish flag read back by Bf in ToggleEnglishNames.
					GameNamesValue.SetStrings(2, new string[] { Localizer.H(), Localizer.B("General_EnglishLanguage", "English", false)?.A() });
					GameNamesValue.e(session.b(false).Misc.ShowGameNamesInEnglish);
				}
			}

			if (GameSpeedValue != null)
			{
				GameSpeedValue.a(2, "General_GameSpeedList");
				// The control is filled even when it is hidden below, so GameSpeedValue.BG()
				// always has a value.
				GameSpeedValue.A(session.b(false).GameSpeed, 0);
				if (!session.K().bo()) GameSpeedValue.CloseItem();  // Always normal speed if game is not normal.
			}

			if (UndoValue != null)
			{
				UndoValue.a(3, "General_UndoLevelList");
				UndoValue.SetValue(session.b(false).Misc.UndoLevel, OnUndoLevelChanged, false);
			}

			// Rotation is only set up on mobile, and playable moves only on desktop or unset
			// platforms, so on any one device at most one of the two is filled.
			if (Platform2.IsMobileDetected())
			{
				if (RotationValue != null)
				{
					RotationValue.a(3, "General_RotationList");
					RotationValue.SetValue(session.b(false).Misc.RotationSettingMobile, OnRotationValueChanged, false);
				}
			}
			else if (Platform2.IsDesktopOrUnset())
			{
				if (ShowPlayMovesValue != null)
				{
					ShowPlayMovesValue.a(2, "Common_NoYesList");
					ShowPlayMovesValue.SetValue(session.b(false).Misc.ShowPlayableMoves, OnShowPlayableMovesChanged, false);
				}
			}

			// Both this control and FoundationEffectsPanel write Misc.FoundationEffects, read
			// through BS here and BG in the panel handler. On mobile both are filled, and
			// whichever changes last wins.
			if (FoundationEffectsValue != null)
			{
				FoundationEffectsValue.B(4, "General_FndEffectsList");
				FoundationEffectsValue.a(session.b(false).Misc.FoundationEffects, OnFoundationEffectsChanged, false);
			}

			if (Platform2.IsMobileDetected())
			{
				if (FoundationEffectsPanel != null)
				{
					FoundationEffectsPanel.a(4, "General_FndEffectsList");
					FoundationEffectsPanel.SetValue(session.b(false).Misc.FoundationEffects, OnFoundationEffectsPanelChanged, false);
				}
			}
			else
			{
				if (SwapButtonsValue != null)
				{
					SwapButtonsValue.a(2, "Common_OffOnList");
					SwapButtonsValue.SetValue(session.b(false).Misc.SwapMouseButtons, OnSwapButtonsChanged, false);
				}

				if (CursorSpeedValue != null)
				{
					// The cursor speed list is filled before it is hidden, so the editor and other
					// builds share the same setup path.
					CursorSpeedValue.E(true);
					CursorSpeedValue.a(6, "General_CursorSpeedList");
					CursorSpeedValue.SetValue(session.b(false).Misc.CursorSpeed, OnCursorSpeedChanged, false);
					if (!Platform2.IsEditor())
					{
						CursorSpeedValue.CloseItem();
						CursorSpeedHelp?.CloseItem();
					}
				}
			}

			if (DateFormatValue != null)
			{
				DateFormatValue.a(2, "General_DateFormatList");
				// Date format lives in session.x(), not session.b(false). It is narrowed to sbyte
				// for the control and cast back to bi.DateFormat in OnDateFormatChanged.
				DateFormatValue.SetValue((sbyte)session.x().DateFormat, OnDateFormatChanged, false);
			}

			if (UpdateScoresValue != null)
			{
				UpdateScoresValue.a(2, "General_UpdateScoresList");
				UpdateScoresValue.SetValue(session.b(false).Scores.UpdateAutomatically, OnUpdateScoresChanged, false);
			}

			// The result is ignored here. A false return only means the language menu was not
			// opened, and languageMenuOpen stays false, so ApplyPendingSave does nothing.
			TryApplyPendingSave();
			if (Localizer.G() > 1) RefreshLayoutSelection();
			else if (LangFlag != null) LangFlag.ae();
			if (EndGameCardsValue != null)
			{
				EndGameCardsValue.a(2, "Common_OffOnList");
				EndGameCardsValue.SetValue(session.b(false).Misc.GameOverMoveCards, OnEndGameCardsChanged, false);
			}

			if (EndGameAfterValue != null)
			{
				EndGameAfterValue.B(3, "GameOver_AfterEngGameList");
				EndGameAfterValue.a(session.b(false).Misc.GameOverWhatToDo, OnEndGameAfterChanged, false);
			}

			// The hybrid row, label and help all get ae(), and the background shrinks by the
			// choice's height. For example, a 300-high panel with a 40-high row becomes 260.
			if (HybridModeValue != null && HybridModeValue.l())
			{
				HybridModeValue.ae();
				if (HybridModeLabel != null) HybridModeLabel.ae();
				if (HybridModeHelp != null) HybridModeHelp.ae();
				if (BackgroundPanel != null)
				{
					Engine.Dimension bounds = BackgroundPanel.s();
					bounds.H -= HybridModeValue.s().H;
					BackgroundPanel.a(ref bounds);
				}
			}

			// Display the power button for devices with them.
			if (DeviceLabel != null)
			{
				bool visible = Platform2.IsTouchDevice();
				DeviceLabel.B(visible);
				// On tablets the button sits 5 in from the panel's left edge and 7 above its
				// bottom. With panel Y 100, H 400 and button H 30, Y = 100 + 400 - 30 - 7 = 463.
				if (Platform2.IsTabletDetected() && BackgroundPanel != null)
				{
					Engine.Dimension r = DeviceLabel.s();
					Engine.Dimension g = BackgroundPanel.s();
					r.X = g.X + 5f;
					r.Y = g.Y + g.H - r.H - 7f;
					DeviceLabel.a(ref r);
				}
				DeviceLabel.ae();
			}

			if (Platform2.IsMobileDetected()) ArrangeMobileRows();
		}

		private void ArrangeMobileRows()
		{
			// Only phones with Spec.al() get this row layout; tablets keep the designed positions.
			if (!Platform2.IsMobileDetected()) return;
			if (!Spec.al()) return;
			if (Platform2.IsTabletDetected()) return;
			// These controls have no row in the list below, so any of them answering l() on this
			// layout is reported rather than placed.
			if (ShowPlayMovesValue?.l() ?? false) Log.e("This function needs to be updated for ShowPlayMovesChoice.");
			if (SwapButtonsValue?.l() ?? false) Log.e("This function needs to be updated for SwapButtonsChoice.");
			if (CursorSpeedValue?.l() ?? false) Log.e("This function needs to be updated for CursorSpeedChoice.");
			if (DeviceLabel?.l() ?? false) Log.e("This function needs to be updated for DeviceButton.");
			if (EndGameCardsValue?.l() ?? false) Log.e("This function needs to be updated for EndGameCardsChoice.");
			if (EndGameAfterValue?.l() ?? false) Log.e("This function needs to be updated for EndGameAfterList.");
			if (HybridModeValue?.l() ?? false) Log.e("This function needs to be updated for HybridModeChoice.");

			var details = new List<Window.ButtonRow>();
			if (LangFlag?.l() ?? false) 
			{
				// The empty row reserves the top line for the flag, which is aligned 30 from the
				// parent's right edge instead.
				details.Add(new Window.ButtonRow(null, null));
				LangFlag.AlignToParentRight(30f);
			}
			details.Add(new Window.ButtonRow(RotationLabel, RotationValue));
			details.Add(new Window.ButtonRow(GameNamesLabel, GameNamesValue, GameNamesHelp));
			details.Add(new Window.ButtonRow(GameSpeedLabel, GameSpeedValue, GameSpeedHelp));
			details.Add(new Window.ButtonRow(UndoLabel, UndoValue, UndoHelp));
			details.Add(new Window.ButtonRow(FoundationEffectsLabel, FoundationEffectsPanel));
			details.Add(new Window.ButtonRow(DateFormatLabel, DateFormatValue));
			details.Add(new Window.ButtonRow(UpdateScoresLabel, UpdateScoresValue));
			// The rows are laid out in the window that holds RotationLabel. With no window, an
			// error is logged and every control keeps its old position.
			Window window = RotationLabel.Container;
			if (window == null)
			{
				Log.c(null);
				return;
			}
			window.MaximiseToScreen();
			window.LayoutRows(details);
		}

		/// <summary>Sets up the language menu when more than one language is available.</summary>
		public bool TryApplyPendingSave()
		{
			if (Localizer.G() > 1 && LangFlag != null)
			{
				// The out value records whether the menu was opened, and ApplyPendingSave needs it
				// to know whether aEx.B() must be called.
				if (!session.F().aEx.A(out languageMenuOpen))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Cleans up after the language menu.</summary>
		public void ApplyPendingSave()
		{
			// This runs only after a successful open in TryApplyPendingSave, so aEx.B() is not
			// called twice.
			if (languageMenuOpen)
			{
				session.F().aEx.B();
				languageMenuOpen = false;
			}
		}

		/// <summary>Handles mouse up events.</summary>
		public override bool OnControlEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == GameNamesValue)
			{
				ToggleEnglishNames();
			}
			else if (item == GameNamesHelp)
			{
				ShowGameNamesMessage();
			}
			else if (item == GameSpeedValue)
			{
				OnGameSpeedClicked();
			}
			else if (item == GameSpeedHelp)
			{
				ShowGameSpeedMessage();
			}
			else if (item == UndoValue)
			{
				OnUndoLevelClicked();
			}
			else if (item == UndoHelp)
			{
				ShowUndoMessage();
			}
			else if (item == LangFlag)
			{
				OpenTargetScreen(true, false);
			}
			else if (item == RotationValue)
			{
				OnRotationChanged();
			}
			else if (item == UpdateScoresValue)
			{
				OnAutoScoreChanged();
			}
			else if (MainWindow?.IsHideButton(item) ?? false)
			{
				CloseScreen(true);
			}
			else return false;
			return true;
		}

		/// <summary>Handles clicks on the rotation choice.</summary>
		public void OnRotationChanged()
		{
		}

		/// <summary>Toggles game name display.</summary>
		public void ToggleEnglishNames()
		{
			session.b(false).Misc.ShowGameNamesInEnglish = GameNamesValue.Bf();
			// K() may be null (no game controller yet). In that case the setting is still stored,
			// and nothing is refreshed.
			session.K()?.BK();
		}

		/// <summary>Shows the message about game names.</summary>
		public void ShowGameNamesMessage()
		{
			Yd.B(Localizer.A("General_GameNamesMsg", Localizer.H()));
		}

		/// <summary>Changes the game speed when its button is pressed, asking first if a game would be ended.</summary>
		public void OnGameSpeedClicked()
		{
			// A confirmation is needed only under this exact condition. ApplyGameSpeed repeats it,
			// so the two checks must stay in step.
			if (!session.M().b() && session.n().a() && !session.K().CurrentGameState.aKB)
			{
				Yd.B(null, Localizer.D("General_EndGameMsg")?.A(), ApplyGameSpeed);
			}
			else
			{
				// Without a dialog, the speed is applied as though the user confirmed.
				ApplyGameSpeed(WindowInput.DialogChoice.BHE);
			}
		}

		/// <summary>Applies the chosen game speed, or restores the shown setting when cancelled.</summary>
		public void ApplyGameSpeed(WindowInput.DialogChoice bar)
		{
			// Any answer but BHE puts the control back to the stored speed, so the shown and saved
			// values match.
			if (bar != WindowInput.DialogChoice.BHE)
			{
				GameSpeedValue.A(session.b(false).GameSpeed, 0);
				return;
			}

			sbyte speedSetting = GameSpeedValue.BG();

			// Cancel any autofinishing game.
			if (!session.M().b() && session.n().a() && !session.K().CurrentGameState.aKB)
			{
				// If the end-game event is refused away from the main menu, nothing is stored and
				// the speed stays as before.
				if (session.v() != GameSession.GameState.MainMenu && !session.L().A(GameMenu.GameEventKind.akN)) return;
				session.bvp(false).C().A((sbyte)-1);
				session.b(false).GameSpeed = speedSetting;
				// speedMessageShown is never cleared, so the message appears at most once for each
				// screen instance.
				if (!speedMessageShown) ShowGameSpeedMessage();
				return;
			}

			// With no game to end, the speed is stored first and then session.Q().b() is called.
			session.b(false).GameSpeed = speedSetting;
			session.Q().b();
			if (!speedMessageShown) ShowGameSpeedMessage();
		}

		/// <summary>Shows the message about the game speed.</summary>
		public void ShowGameSpeedMessage()
		{
			Yd.A(Localizer.D("General_GameSpeedMsg"));
			speedMessageShown = true;
		}

		/// <summary>Handles clicks on the undo level choice.</summary>
		public void OnUndoLevelClicked()
		{
		}

		/// <summary>Shows information on the undo choice.</summary>
		public void ShowUndoMessage()
		{
			Yd.A(Localizer.D("General_UndoMessageHeading"), Localizer.D("General_UndoMessage"));
		}

		/// <summary>Handles changes to a control.</summary>
		public void OnControlChanged(WindowInput paq, MenuItem.ChangeRecord obj, int i, int x) { OnLayoutChanged(); }

		/// <summary>Shows information on the power type choice.</summary>
		public void ShowPowerTypeMessage()
		{
			Yd.A(Localizer.D("General_PowerTypeMessageHeading"), Localizer.D("General_PowerTypeMessage"));
		}

		public void OnLayoutChanged()
		{
		}

		/// <summary>Shows game power information.</summary>
		public void ShowPowerMessage()
		{
			Yd.A(Localizer.D("General_PowerMessageHeading"), Localizer.D("General_PowerTypeMessage"));
		}

		/// <summary>Passes the settings on to the current menu.</summary>
		public void OpenTargetScreen(bool instant = true, bool onlyMakeChanges = false)
		{
			session.bvp(false).m().B().A(instant, onlyMakeChanges, OnSettingsApplied);
		}

		/// <summary>Shows the flag of the current language on the language button.</summary>
		public void RefreshLayoutSelection()
		{
			if (LangFlag == null) return;
			// A negative index means the current language has no flag, and the picture is cleared.
			int flagIndex = session.F().aEx.A(Localizer.h(), false);
			if (flagIndex >= 0)
			{
				Engine.Size controlSize = LangFlag.s().bay;

				// Get the texture coordinates of the flag.
				session.F().aEx.A(flagIndex, out flagTexCoords);

				// Find the size to shrink the graphic to so it fits under the text.
				session.F().aEx.A(controlSize, true, out Engine.Size flagSize, out _);

				// Set up the control.
				LangFlag.SetTexture(session.F().aEx.E(), 0);
				LangFlag.SetTexCoords(ref flagTexCoords);

				// Find the size, and center the flag.
				float x = (controlSize.W - flagSize.W) / 2f;
				float y = (controlSize.H - flagSize.H) / 2f;
				x += 2; y += 2;	// Shift the flag to the right and down by 2 pixels so it's a bit further from the text.
				LangFlag.SetPictureInsets(x, y, x, y);
			}
			else
			{
				LangFlag.ClearPicture();
			}
		}

		/// <summary>Keeps the current language and the language in the settings in step.</summary>
		public void SyncLanguage()
		{
			bj dev = session.A(false);
			// A language switched on the device takes priority over the one in the settings file,
			// and the flag is cleared so this happens only once.
			if (dev.aeJ.LanguageWasSet)
			{
				// The language was switched on the device, so it becomes the language in the settings.
				session.b(false).Misc.Language = Localizer.g();
				dev.aeJ.LanguageWasSet = false;
			}
			else
			{
				// Find the language number that might have changed in the user settings file.
				// If the language isn't valid, ignore it.
				int oldCurrentLanguageIndex = Localizer.i();
				int newCurrentLanguageIndex = -1;
				// The last matching index wins. If nothing matches, the index stays -1 and the
				// current language is kept.
				for (int i = 0; i < Localizer.G(); i++)
				{
					if (StringUtil.a(session.b(false).Misc.Language, Localizer.A(i)))
					{
						newCurrentLanguageIndex = i;
					}
				}

				// If the new setting is different, switch to it.
				if (newCurrentLanguageIndex >= 0 && newCurrentLanguageIndex != oldCurrentLanguageIndex)
				{
					// After switching, the device language name is updated to match, so the next
					// sync sees no difference.
					Localizer.C(newCurrentLanguageIndex);
					dev.aeJ.LanguageName = Localizer.g();
					Yd.t();
					if (Yd.H())
					{
						Yd.a();
					}
				}
			}
		}

		/// <summary>Handles clicks on the automatic score update choice.</summary>
		public void OnAutoScoreChanged()
		{
			if (!Platform2.IsMobileDetected()) return;
		}

		/// <summary>Closes the window without passing the settings on.</summary>
		public void ConfirmClose(bool instant, out bool closed) { closed = true; CloseScreen(false); }

		/// <summary>Stores the current language and, when asked to, closes the window.</summary>
		public void CloseScreen(bool instant)
		{
			// Store the current language in the settings.
			if (Localizer.G() > 1)
			{
				// Settings are written and P().a() is called only when the language actually
				// differs, not on every close.
				if (!StringUtil.A(session.b(false).Misc.Language, Localizer.g()))
				{
					session.b(false).Misc.Language = Localizer.g();
					session.P().a();
				}
			}

			// With instant false, such as from ConfirmClose, only the language is stored. The
			// language menu is not cleaned up and the page is not closed.
			if (!instant) return;
			ApplyPendingSave();    // Clean up after the language menu.
			Yd.A();
		}

		private void OnUndoLevelChanged(MenuItem item)
		{
			session.b(false).Misc.UndoLevel = item.BG();
		}

		private void OnRotationValueChanged(MenuItem item)
		{
			session.b(false).Misc.RotationSettingMobile = (bj.RotationSetting)item.BG();
		}

		private void OnShowPlayableMovesChanged(MenuItem item)
		{
			session.b(false).Misc.ShowPlayableMoves = item.Bf();
		}

		private void OnFoundationEffectsChanged(MenuItem item)
		{
			session.b(false).Misc.FoundationEffects = item.BS();
		}

		private void OnFoundationEffectsPanelChanged(MenuItem item)
		{
			session.b(false).Misc.FoundationEffects = item.BG();
		}

		private void OnSwapButtonsChanged(MenuItem item)
		{
			session.b(false).Misc.SwapMouseButtons = item.Bf();
		}

		private void OnCursorSpeedChanged(MenuItem item)
		{
			session.b(false).Misc.CursorSpeed = item.BG();
		}

		private void OnDateFormatChanged(MenuItem item)
		{
			session.x().DateFormat = (bi.DateFormat)item.BG();
		}

		private void OnUpdateScoresChanged(MenuItem item)
		{
			session.b(false).Scores.UpdateAutomatically = item.Bf();
		}

		private void OnEndGameCardsChanged(MenuItem item)
		{
			session.b(false).Misc.GameOverMoveCards = item.Bf();
		}

		private void OnEndGameAfterChanged(MenuItem item)
		{
			// GameOverWhatToDo is stored as sbyte, so Br() values must fit in -128..127.
			session.b(false).Misc.GameOverWhatToDo = (sbyte)item.Br();
		}

		private void OnSettingsApplied()
		{
			session.K()?.BK();
			Yd?.a();
		}
	}
}
