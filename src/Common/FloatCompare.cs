using System;
using System.Threading;
using Microsoft.Xna.Framework;

namespace Common {
	/// <summary>
	/// Float comparison, random ranges, phase cycling and a few odd jobs (sleep, quit).
	/// </summary>
	public static class FloatCompare {
		private const float Epsilon = 0.0001f;
		private const float TwoPi = 6.2831855f;
		private static readonly Random random = new Random();

		/// <summary>
		/// Pulses between centre - amplitude and centre + amplitude, rate radians per second of the
		/// owner's running time, starting at phase.
		/// </summary>
		public class D {
			private readonly GameContext owner;
			private readonly float rate;
			private readonly float centre;
			private readonly float amplitude;
			private readonly float phase;

			public D(GameContext owner, float rate, float centre, float amplitude, float phase) {
				this.owner = owner;
				this.rate = rate;
				this.centre = centre;
				this.amplitude = amplitude;
				this.phase = phase;
			}

			public float Value() {
				double time = owner != null ? owner.TotalAppTime : 0.0;
				return centre + amplitude * (float)Math.Sin(time * rate + phase);
			}

			public float A() => Value();
		}

		/// <summary>
		/// Equal within 0.0001, so a stored 7.0 version matches 7f.
		/// </summary>
		public static bool AreEqual(float f1, float f2) {
			return Math.Abs(f1 - f2) < Epsilon;
		}

		public static bool A(float f1, float f2) => AreEqual(f1, f2);

		private static double NextDouble() {
			lock (random) {
				return random.NextDouble();
			}
		}

		private static bool NextBool() {
			return NextDouble() < 0.5;
		}

		/// <summary>
		/// A random value from min up to max; randomSign makes it negative half of the time.
		/// </summary>
		public static float RandomRange(float min, float max, bool randomSign) {
			float value = min + (float)NextDouble() * (max - min);
			if (randomSign && NextBool())
				value = -value;
			return value;
		}

		public static float A(float min, float max, bool randomSign) => RandomRange(min, max, randomSign);

		/// <summary>
		/// A random value from 0 up to max; randomSign makes it negative half of the time.
		/// </summary>
		public static float RandomTo(float max, bool randomSign) {
			return RandomRange(0f, max, randomSign);
		}

		public static double RandomTo(double max, bool randomSign) {
			double value = NextDouble() * max;
			if (randomSign && NextBool())
				value = -value;
			return value;
		}

		public static float A(float max, bool randomSign) => RandomTo(max, randomSign);

		public static void Clamp(ref float value, float min, float max) {
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
		}

		public static void a(ref float value, float min, float max) => Clamp(ref value, min, max);

		/// <summary>
		/// Advances phase by step and returns 0.5 - 0.5 cos(phase), a 0..1 wave that starts at 0.
		/// The phase is kept within 0..2π; wrapped tells that it went round (either way).
		/// </summary>
		public static float Oscillate(ref float phase, float step, out bool wrapped) {
			phase += step;
			wrapped = false;
			if (phase >= TwoPi) {
				phase -= TwoPi * (float)Math.Floor(phase / TwoPi);
				wrapped = true;
			} else if (phase < 0f) {
				phase += TwoPi * (float)Math.Ceiling(-phase / TwoPi);
				if (phase >= TwoPi)
					phase = 0f;
				wrapped = true;
			}
			return 0.5f - 0.5f * (float)Math.Cos(phase);
		}

		public static float Oscillate(ref float phase, float step) {
			return Oscillate(ref phase, step, out bool wrapped);
		}

		public static float Cycle(ref float phase, float step, out bool wrapped) => Oscillate(ref phase, step, out wrapped);
		public static float A(ref float phase, float step, out bool wrapped) => Oscillate(ref phase, step, out wrapped);

		/// <summary>
		/// Moves current towards target by at most maxStep. remaining is the distance left after
		/// the move; returns true once current has arrived.
		/// </summary>
		public static bool MoveTowards(ref Vector3 current, ref Vector3 target, float maxStep, out float remaining) {
			Vector3 delta = target - current;
			float distance = delta.Length();
			if (distance <= maxStep || distance <= Epsilon) {
				current = target;
				remaining = 0f;
				return true;
			}
			current += delta * (maxStep / distance);
			remaining = distance - maxStep;
			return false;
		}

		/// <summary>
		/// True with a chance of one in n.
		/// </summary>
		public static bool OneIn(int n) {
			if (n <= 1)
				return true;
			return NextDouble() * n < 1.0;
		}

		public static void Sleep(double seconds) {
			Thread.Sleep(TimeSpan.FromSeconds(seconds));
		}

		/// <summary>
		/// Quits the game; the process ends with exitCode.
		/// </summary>
		public static void ExitApp(GameContext game, int exitCode = 0) {
			Environment.ExitCode = exitCode;
			if (game != null)
				game.Exit();
		}

		public static void A(GameContext game, int exitCode) => ExitApp(game, exitCode);
		public static void A(GameContext game) => ExitApp(game);
	}
}
