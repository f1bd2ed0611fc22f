using Common;
using Engine;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tutorials {
	/// <summary>
	/// Touch input for the gamepad cursor: turns on the touch panel's gestures and maps the
	/// touch panel onto the area the game is drawn in.
	/// </summary>
	public class TouchController {
		private readonly GameContext game;
		private readonly GamePadCursor cursor;
		private Dimension area;
		private bool loaded;

		public TouchController(GameContext game, GamePadCursor cursor) {
			this.game = game;
			this.cursor = cursor;
		}

		public bool Load() {
			TouchPanel.EnabledGestures = GestureType.Tap | GestureType.DoubleTap | GestureType.FreeDrag | GestureType.DragComplete | GestureType.Hold;
			loaded = true;
			ApplyArea();
			return true;
		}

		public void Unload() {
			TouchPanel.EnabledGestures = GestureType.None;
			loaded = false;
		}

		/// <summary>
		/// The screen area, in pixels, touches are reported in.
		/// </summary>
		public void SetArea(ref Dimension value) {
			area = value;
			ApplyArea();
		}

		private void ApplyArea() {
			if (!loaded || area.W <= 0f || area.H <= 0f) {
				return;
			}
			TouchPanel.DisplayWidth = (int)area.W;
			TouchPanel.DisplayHeight = (int)area.H;
		}
	}
}
