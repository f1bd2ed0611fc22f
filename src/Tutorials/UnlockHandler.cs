/*
 * Routes unlock requests to the game session and shows a "cannot be purchased" popup through a
 * window input. CanUnlock and Unlock accept only the Unlock action and forward it to the session.
 * ShowPurchaseError clears stale state, shows the popup when the window allows, and returns false.
 * Reset clears every field.
 */
using Game = Tutorials.GameSession;
using System;

using Common;

namespace Tutorials
{
	public class UnlockHandler
	{
		// Private Types

		private enum PopupState : int
		{
			Idle 		= 0,

			ShowingPopup 		= 1,
			Closed 		= 2
		}

		// Public Types

		public enum UnlockAction : int
		{
			None 	= 0,

			Unlock 	= 1
		}

		// Private Fields

		private Game game;

		private App.Pictures.WindowInput windowInput;

		/// <summary>
		/// Together these fields hold the pending action, the popup stage, and a flag that
		/// ConsumeDismissed reads once.
		/// </summary>
		private UnlockHandler.UnlockAction pendingAction;
		private UnlockHandler.PopupState popupState;
		private bool dismissed;

		// Constructors

		public UnlockHandler(Game o_Game, App.Pictures.WindowInput o_ControlGroup)
		{
			this.game = o_Game;
			this.windowInput = o_ControlGroup;

			this.pendingAction = UnlockHandler.UnlockAction.None;
			this.popupState = UnlockHandler.PopupState.Idle;
			this.dismissed = false;
		}

		// Public Methods

		public bool CanUnlock(UnlockHandler.UnlockAction o_Action)
		{
			// A missing session is logged and treated as not unlockable.
			if (game == null)
			{
				Common.Log.c((Common.Log.LogCategory)null);

				return false;
			}

			// Only Unlock is forwarded; None is logged as unsupported.
			if (o_Action == UnlockHandler.UnlockAction.Unlock)
			{
				return game.aB();
			}
			else
			{
				Common.Log.e("Unsupported: " + o_Action.ToString());
				return false;
			}
		}

		public bool Unlock(UnlockHandler.UnlockAction o_Action)
		{
			if (game == null)
			{
				Common.Log.c((Common.Log.LogCategory)null);

				return false;
			}

			if (o_Action == UnlockHandler.UnlockAction.Unlock)
			{
				// The request goes to the session, and true is returned without checking its
				// outcome.
				game.G(false);
				return true;
			}
			else
			{
				Common.Log.e("Unsupported: " + o_Action.ToString());
				return false;
			}
		}

		/// <summary>
		/// A one-shot read: true is returned once, and the flag is cleared so the next call gives
		/// false.
		/// </summary>
		public bool ConsumeDismissed()
		{
			if (dismissed == true)
			{
				dismissed = false;
				return true;
			}

			return false;
		}

		public bool ShowPurchaseError(UnlockHandler.UnlockAction o_Action)
		{
			// Stale pending or popup state from an earlier call is logged and cleared before a new
			// popup.
			if (pendingAction != UnlockHandler.UnlockAction.None)
			{
				// Already unlocking.
				Common.Log.C("Already unlocking: " + pendingAction.ToString());

				this.Reset();
			}

			if (popupState != UnlockHandler.PopupState.Idle)
			{
				// Busy.
				Common.Log.C("Action is already: " + popupState.ToString());

				this.Reset();
			}

			bool canShowPopup = false;
			// The popup is shown only when the window input has one and n() is true and af() is
			// false; otherwise only a warning is logged.
			if (windowInput != null &&
				windowInput.n() == true &&
				windowInput.af() == false)
			{
				canShowPopup = true;
			}

			if (canShowPopup == false)
			{
				Common.Log.C("Warning: " + "Cannot show popup" + ".");
			}

			// The state is set even when no popup can be shown.
			pendingAction = o_Action;
			popupState = UnlockHandler.PopupState.ShowingPopup;

			if (canShowPopup == true)
			{
				windowInput.a("Sorry",
					"This item cannot be purchased.\n\nCheck the logs for more details.");
			}

			Common.Log.F((Common.Log.LogCategory)null);
			// The pending action is cleared at the end, but popupState stays ShowingPopup, so the
			// next call logs it and resets.
			pendingAction = UnlockHandler.UnlockAction.None;

			return false;
		}

		/// <summary>
		/// Returns every field to the value the constructor sets.
		/// </summary>
		public void Reset()
		{
			pendingAction = UnlockHandler.UnlockAction.None;
			popupState = UnlockHandler.PopupState.Idle;
			dismissed = false;
		}
	}
}
