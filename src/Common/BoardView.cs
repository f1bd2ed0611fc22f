using Microsoft.Xna.Framework;

namespace Common {
	/// <summary>
	/// The view of the board: maps points of the 640x480 logical layout to screen pixels.
	/// </summary>
	public class BoardView {
		private readonly GameContext game;

		/// <summary>
		/// Zoom of the board view; window chrome drawn over the board grows and shrinks with it.
		/// </summary>
		public float Scale = 1f;

		public BoardView(GameContext game) {
			this.game = game;
		}

		/// <summary>
		/// A layout point in back-buffer pixels; Z is kept as it is.
		/// </summary>
		public Vector3 ToScreen(Vector3 point) {
			Vector2 scale = game.Display != null ? game.Display.Scale : Vector2.One;
			return new Vector3(point.X * scale.X, point.Y * scale.Y, point.Z);
		}

		public Vector3 A(Vector3 point) => ToScreen(point);
	}
}
