using System;
using System.Collections.Generic;
using Common;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tutorials {
	/// <summary>
	/// One timed step of a <see cref="TweenSequence"/>: a colour change, a colour cycle, a pause,
	/// a delay, a fade out or a highlight sweep across the letters.
	/// </summary>
	public class TweenStep {
		public enum StepKind { Colour, ColourCycle, Pause, Delay, FadeOut, Gradient }

		public StepKind Kind;
		public double Start;
		public double Duration;
		public bool Blocks;
		public ColourRGBA From;
		public ColourRGBA To;
		public Vector3 Rates;
		public Vector2 Move;
		public float Width;

		/// <summary>
		/// Moves the text by x and z layout units over the step, and sets the step's length in
		/// seconds.
		/// </summary>
		public TweenStep Translate(double x, double seconds, double z) {
			Move = new Vector2((float)x, (float)z);
			Duration = seconds;
			return this;
		}

		/// <summary>
		/// With true, the steps added after this one start only when it has finished.
		/// </summary>
		public TweenStep WaitForNext(bool wait) {
			Blocks = wait;
			return this;
		}

		public double End => Start + Duration;
	}

	/// <summary>
	/// Animated lines of text for the win screen: steps are queued, then played over time by
	/// Update and drawn centred on the screen by Draw.
	/// </summary>
	public class TweenSequence {
		/// <summary>
		/// Font scale per unit of char height: a char height of 0.36 draws letters about 46 units tall.
		/// </summary>
		private const float CharScale = 8f;

		private readonly GameContext context;
		private readonly List<TweenStep> steps = new List<TweenStep>();
		private FontFace font;
		private string message;
		private float charHeight = 0.3f;
		private float spacing = 1f;
		private Vector3 origin;
		private double time;

		public TweenSequence(GameContext context) {
			this.context = context;
		}

		public void SetFont(FontFace font) {
			this.font = font;
		}

		public void SetCharSize(float width, float height, float spacing) {
			charHeight = height;
			this.spacing = spacing;
		}

		/// <summary>
		/// Offset of the text from the screen centre, in layout units.
		/// </summary>
		public void Start(float x, float y, float z) {
			origin = new Vector3(x, y, z);
			time = 0;
		}

		public void SetMessage(string text, bool upperCase = true) {
			message = text == null ? null : (upperCase ? text.ToUpper() : text);
		}

		public void Reset() {
			steps.Clear();
			time = 0;
		}

		private double NextStart() {
			double start = 0;
			foreach (TweenStep step in steps) {
				if (step.Blocks || step.Kind == TweenStep.StepKind.Delay) {
					start = Math.Max(start, step.End);
				}
			}
			return start;
		}

		private TweenStep Add(TweenStep.StepKind kind, double duration) {
			TweenStep step = new TweenStep { Kind = kind, Start = NextStart(), Duration = duration };
			steps.Add(step);
			return step;
		}

		public TweenStep AddColour(ColourRGBA colour) {
			TweenStep step = Add(TweenStep.StepKind.Colour, 0);
			step.To = colour;
			return step;
		}

		public TweenStep AddColourCycle(ColourRGBA from, ColourRGBA to, float redRate, float greenRate, float blueRate) {
			TweenStep step = Add(TweenStep.StepKind.ColourCycle, double.MaxValue / 4);
			step.From = from;
			step.To = to;
			step.Rates = new Vector3(redRate, greenRate, blueRate);
			return step;
		}

		public TweenStep AddPause(float seconds, bool wait) {
			return Add(TweenStep.StepKind.Pause, seconds).WaitForNext(wait);
		}

		public TweenStep AddPause(float seconds, float hold) {
			return Add(TweenStep.StepKind.Pause, seconds + hold);
		}

		public TweenStep AddDelay(double seconds) {
			return Add(TweenStep.StepKind.Delay, seconds);
		}

		public TweenStep AddFadeOut(float seconds, bool wait) {
			return Add(TweenStep.StepKind.FadeOut, seconds).WaitForNext(wait);
		}

		/// <summary>
		/// A bright band, width wide (a fraction of the text), sweeps from one end of the text to
		/// the other (0 = left, 1 = right) in the given seconds.
		/// </summary>
		public TweenStep AddGradient(sbyte from, sbyte to, float seconds, float width) {
			TweenStep step = Add(TweenStep.StepKind.Gradient, seconds);
			step.From.R = from;
			step.To.R = to;
			step.Width = width;
			return step;
		}

		public void Update() {
			time += context.FrameTime;
		}

		public bool IsFinished() {
			double end = 0;
			foreach (TweenStep step in steps) {
				if (step.Kind != TweenStep.StepKind.ColourCycle) {
					end = Math.Max(end, step.End);
				}
			}
			return time >= end;
		}

		private static float Progress(TweenStep step, double now) {
			if (step.Duration <= 0) {
				return 1f;
			}
			return (float)MathHelper.Clamp((float)((now - step.Start) / step.Duration), 0f, 1f);
		}

		/// <summary>
		/// Works out the text colour, offset and highlight band at the current time.
		/// </summary>
		private ColourRGBA Current(out Vector2 move, out float band, out float bandWidth) {
			ColourRGBA colour = new ColourRGBA(1f, 1f, 1f, 1f);
			float fade = 1f;
			move = Vector2.Zero;
			band = -1f;
			bandWidth = 0f;
			foreach (TweenStep step in steps) {
				if (time < step.Start) {
					continue;
				}
				float t = Progress(step, time);
				move += step.Move * t;
				switch (step.Kind) {
					case TweenStep.StepKind.Colour:
						colour = step.To;
						break;
					case TweenStep.StepKind.ColourCycle:
						double age = time - step.Start;
						colour.R = MathHelper.Lerp(step.From.R, step.To.R, 0.5f - 0.5f * (float)Math.Cos(age * step.Rates.X * MathHelper.TwoPi * 10));
						colour.G = MathHelper.Lerp(step.From.G, step.To.G, 0.5f - 0.5f * (float)Math.Cos(age * step.Rates.Y * MathHelper.TwoPi * 10));
						colour.B = MathHelper.Lerp(step.From.B, step.To.B, 0.5f - 0.5f * (float)Math.Cos(age * step.Rates.Z * MathHelper.TwoPi * 10));
						colour.A = MathHelper.Lerp(colour.A, step.To.A, t);
						break;
					case TweenStep.StepKind.FadeOut:
						fade = Math.Min(fade, 1f - t);
						break;
					case TweenStep.StepKind.Gradient:
						if (t < 1f) {
							band = MathHelper.Lerp(step.From.R, step.To.R, t);
							bandWidth = step.Width;
						}
						break;
				}
			}
			colour.A *= fade;
			return colour;
		}

		public void Draw() {
			if (font == null || string.IsNullOrEmpty(message)) {
				return;
			}
			ColourRGBA colour = Current(out Vector2 move, out float band, out float bandWidth);
			if (colour.A <= 0f) {
				return;
			}
			float scale = charHeight * CharScale;
			font.SetScale(scale * spacing, scale);
			string[] lines = message.Split('\n');
			float lineHeight = font.GetLineHeight();
			float top = 240f + origin.Y + move.Y - lines.Length * lineHeight / 2f;
			for (int l = 0; l < lines.Length; l++) {
				float width = font.MeasureWidth(lines[l], true);
				float x = 320f + origin.X + move.X - width / 2f;
				float y = top + (l + 0.5f) * lineHeight;
				for (int i = 0; i < lines[l].Length; i++) {
					string letter = lines[l].Substring(i, 1);
					float at = lines[l].Length > 1 ? i / (float)(lines[l].Length - 1) : 0f;
					float light = band >= 0f && Math.Abs(at - band) < bandWidth ? 1f - Math.Abs(at - band) / bandWidth : 0f;
					font.SetColour(MathHelper.Lerp(colour.R, 1f, light), MathHelper.Lerp(colour.G, 1f, light), MathHelper.Lerp(colour.B, 1f, light), colour.A);
					font.DrawText(x, y, FontFace.Alignment.Left, FontFace.RenderAlign.Middle, new LocalizedText(letter), true);
					x += font.MeasureWidth(letter, true);
				}
			}
			font.SetScale(1f, 1f);
			font.SetColour(1f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Darkens the whole screen: a value of 1 leaves it as it is, 0 makes it black.
	/// </summary>
	public class FadeController {
		private readonly GameContext context;
		private Texture2D pixel;
		private SpriteBatch batch;

		public FadeController(GameContext context) {
			this.context = context;
		}

		public void SetValue(float value) {
			if (value >= 1f || context.GraphicsDevice == null) {
				return;
			}
			if (batch == null) {
				batch = new SpriteBatch(context.GraphicsDevice);
				pixel = new Texture2D(context.GraphicsDevice, 1, 1);
				pixel.SetData(new[] { Color.White });
			}
			context.Graphics.FlushSprites();
			batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			batch.Draw(pixel, context.GraphicsDevice.Viewport.Bounds, Color.Black * (1f - MathHelper.Clamp(value, 0f, 1f)));
			batch.End();
		}
	}
}
