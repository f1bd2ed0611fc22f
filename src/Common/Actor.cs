/*
 * Defines the kinds of state an actor can be in and one State struct shape that carries the fields
 * all those kinds use. ToString prints only the fields that matter for the kind, so one field can
 * read differently across kinds.
 */
using System;
using Microsoft.Xna.Framework;

namespace Common {
	public class Actor {
		public enum StateKind : int {
			Located = 0,
			Bullet = 1,
			Delay = 2,
			Kill = 3,
			Knockback = 4,
			Flare = 5,
			Flash = 6,
			Fuse = 7,
			Flame = 8,
			Fireball = 9
		}

		public struct State {
			public Actor.StateKind Kind;
			public Vector2 Position;

			public SByte Count;
			public Boolean Dashing;

			public InputCommand Target;
		
			public Single Time;
		
			public override String ToString () {
				String s = Kind.ToString () + ": ";
				switch (Kind) {
					case Actor.StateKind.Delay:
						s += Time.ToString ("N2");
						break;
					case Actor.StateKind.Located:
						s += "Pos: " + Position.ToString ();
						break;
					case Actor.StateKind.Bullet:
						s += "B: " + Count.ToString () + ", D:" + BoolText.Short (Dashing) + ", P:" + Position.ToString ();
						break;
					case Actor.StateKind.Flare:
					case Actor.StateKind.Flash:
					case Actor.StateKind.Fuse:
					case Actor.StateKind.Flame:
					case Actor.StateKind.Fireball:
						s += "F: " + Count.ToString () + ", P: " + Position.ToString ();
						break;
					case Actor.StateKind.Kill:
					case Actor.StateKind.Knockback:
						// Dashing doubles as the R flag here and is printed in full, while Bullet
						// prints it short as D.
						s += "K:" + Target.ToString () + ", R: " + BoolText.Full (Dashing);
						break;
					// Only reached for a value cast outside the named kinds, e.g. (StateKind)12,
					// which yields just "12" with no colon.
					default:
						s = Kind.ToString ();
						break;
				}
				return s;
			}
		}
	}
}
