namespace App.Pictures
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;
	using Tutorials;

	public partial class WindowInput
	{
		/// <summary>
		/// Sizes used to lay out and draw items, in 640x480 layout units; one table per layout.
		/// </summary>
		public class ItemMetrics
		{
			public float Padding = 4f;
			public float BottomMargin = 4f;
			public float LineHeight = 22f;
			public float RingInset = 0.05f;
			public float RingWidth = 0.12f;
			public float ScrollBarWidth = 14f;
			/// <summary>Horizontal text inset of plain text lines.</summary>
			public float TextStyle = 2f;
			public float ButtonSize = 18f;
			public float ButtonMargin = 2f;
			public float ButtonInset = 2f;
			public float TitleHeight = 22f;
			public float BorderX = 1f;
			public float BorderY = 1f;
			public float LabelPadding = 4f;
			public float MarkSize = 4f;
			public float LabelFontSize = 0.7f;
			public float TickSize = 4f;
			public float TitleSize = 0.9f;
			public float LineWidth = 1.5f;
			/// <summary>Half the gap between the two lines of a two-line item.</summary>
			public float BHU = 9f;
			/// <summary>Check box width, also the left text inset of check boxes and selectors.</summary>
			public float BhD = 16f;
			/// <summary>Gap between text and check box.</summary>
			public float BhE = 4f;
			/// <summary>Check box height.</summary>
			public float Bhd = 16f;
			/// <summary>Right margin of check boxes and selector arrows.</summary>
			public float Bhe = 4f;
			/// <summary>Height of a standard menu button.</summary>
			public float BHP = 30f;
			/// <summary>Text scale multiplier (a zero part means unused).</summary>
			public Vector2 BHs = new Vector2(0f, 0f);

			public ItemMetrics Copy()
			{
				return (ItemMetrics)this.MemberwiseClone();
			}
		}

		/// <summary>
		/// Window frame sizes for one layout.
		/// </summary>
		public class ItemStyle
		{
			public bool HideButtonOnRight = false;
			public float TitleBarHeight = 26f;
			public float HorizontalScrollBarHeight = 14f;
			public float HorizontalThumbHeight = 10f;
			public float VerticalScrollBarWidth = 14f;
			public float VerticalThumbWidth = 10f;
			public float RowHeight = 30f;
			public float SideButtonWidth = 60f;
			public float TitleTextStyle = 6f;
			public Vector2 TitleButtonSize = new Vector2(60f, 22f);
			public Vector2 TitleButtonMargin = new Vector2(4f, 0f);
			public Vector2 TitleFontScale = new Vector2(1f, 1f);
		}

		/// <summary>
		/// Shared colours of the toolkit.
		/// </summary>
		public class ColourMetrics
		{
			/// <summary>Alpha factor of dimmed (disabled) text.</summary>
			public float Bhz = 0.4f;
			/// <summary>Border colour of marked areas (colour picker bars).</summary>
			public ColourRGBA Marker = new ColourRGBA(1f, 1f, 1f, 1f);
		}

		/// <summary>
		/// Colours and switches of the progress ring items.
		/// </summary>
		public class RingStyle
		{
			public bool ShowOuterRing = true;
			public bool ShowInnerRing = true;
			public bool ShowProgressRing = true;
			public int RingTextureId = -1;
			public ColourRGBA ProgressColour = new ColourRGBA(0.3f, 0.8f, 0.3f, 1f);
			public ColourRGBA InnerColour = new ColourRGBA(0.1f, 0.1f, 0.1f, 0.8f);
			public ColourRGBA OuterColour = new ColourRGBA(0.8f, 0.8f, 0.8f, 0.8f);
		}

		/// <summary>
		/// Defaults of chart items.
		/// </summary>
		public class ChartTheme
		{
			public App.CameraWindows.ChartControl.ChartStyle DefaultChartStyle = App.CameraWindows.ChartControl.ChartStyle.Line;
			public bool DefaultShowGrid = true;
			public App.CameraWindows.ChartControl.GridStyle DefaultGridStyle = App.CameraWindows.ChartControl.GridStyle.Major;
			public bool DefaultShowMarks = true;
			public ColourRGB ChartLineColour = new ColourRGB(0.8f, 0.8f, 0.8f);
			public ColourRGB ChartFillColour = new ColourRGB(0.2f, 0.3f, 0.5f);
			public ColourRGB ChartGridColour = new ColourRGB(0.35f, 0.35f, 0.35f);
			public ColourRGB ChartSeriesColour = new ColourRGB(0.3f, 0.6f, 1f);
		}

		/// <summary>
		/// An image drawn stretched over an item for one state.
		/// </summary>
		public class StateImage
		{
			private WindowInput input;
			private ManagedTexture texture;

			public StateImage(WindowInput input, ManagedTexture texture)
			{
				this.input = input;
				this.texture = texture;
			}

			/// <summary>Sets the destination rectangle, in layout units.</summary>
			public void A(ref Dimension rect)
			{
				if (this.texture == null) return;
				this.texture.SetBounds(this.input.ToPixels(rect));
			}

			/// <summary>Draws the texture part u1,v1..u2,v2 with a colour.</summary>
			public void A(float u1, float v1, float u2, float v2, float red, float green, float blue, float alpha, bool reset)
			{
				if (this.texture == null) return;
				this.texture.DrawRectWithColour(u1, v1, u2, v2, red, green, blue, alpha, reset);
			}
		}

		/// <summary>
		/// Look of an item in one state when it uses its own images.
		/// </summary>
		public class StateStyle
		{
			/// <summary>Image path, empty for none.</summary>
			public string BIo;
			public StateImage BIt;
			/// <summary>Texture part.</summary>
			public float BIP = 0f;
			public float BIp = 0f;
			public float BIQ = 1f;
			public float BIq = 1f;
			/// <summary>Colour.</summary>
			public float BIr = 1f;
			public float BIS = 1f;
			public float BIs = 1f;
			public float BIT = 1f;
		}

		/// <summary>
		/// The four per-state looks of an item (normal, highlighted, pressed, disabled).
		/// </summary>
		public class StateStyleSet
		{
			public StateStyle[] BIU = new StateStyle[] { new StateStyle(), new StateStyle(), new StateStyle(), new StateStyle() };
		}

		/// <summary>
		/// One custom window texture slot.
		/// </summary>
		public class TextureSlotState
		{
			public string Path;
			public ManagedTexture Texture;
			public bool Filtered;
			public ManagedTexture.AlphaType AlphaType;
			public byte Frame;
			public float U1;
			public float V1;
			public float U2 = 1f;
			public float V2 = 1f;
			public bool FullUv = true;
			public float Red = 1f;
			public float Green = 1f;
			public float Blue = 1f;
			public float Alpha = 1f;
		}

		/// <summary>
		/// Custom window textures, indexed by TextureIds.RenderArgs.
		/// </summary>
		public class TextureStateSet
		{
			public TextureSlotState[] States = new TextureSlotState[] { new TextureSlotState(), new TextureSlotState(), new TextureSlotState(), new TextureSlotState() };
		}

		/// <summary>
		/// A game pad or navigation event.
		/// </summary>
		public class InputEvent
		{
			public InputCode Code;
			public bool IsDown;
			public bool IsRepeat;
			/// <summary>Stick position, -1..1.</summary>
			public float Value;

			public bool Pressed
			{
				get { return this.IsDown; }
				set { this.IsDown = value; }
			}
			public InputCode BGo => this.Code;
			public bool BGP => this.IsDown;
		}

		/// <summary>
		/// Game pad buttons and sticks, and the navigation meanings the toolkit gives them.
		/// </summary>
		public enum InputCode
		{
			None = 0,
			ButtonA,
			ButtonB,
			ButtonX,
			ButtonY,
			LeftShoulder,
			RightShoulder,
			LeftTrigger,
			RightTrigger,
			DPadLeft,
			DPadRight,
			DPadUp,
			DPadDown,
			LeftStickX,
			LeftStickY,
			RightStickX,
			RightStickY,
			Back,
			Start,
			PadUp,
			// Start presses a window's default button as Enter does; A presses the item under the
			// pointer as Space does.
			Confirm = Start,
			Cancel = ButtonB,
			Extra = ButtonY,
			Left = DPadLeft,
			Right = DPadRight,
			Up = DPadUp,
			Down = DPadDown,
			LineUp = LeftShoulder,
			LineDown = RightShoulder,
			PageUp = LeftTrigger,
			PageDown = RightTrigger,
			BF7 = ButtonA,
			BEP = ButtonX,
			BGM = Start
		}

		public enum AudioCue
		{
			Hover,
			Click,
			Back
		}

		public enum FeedbackKind
		{
			Scroll,
			Select
		}

		public enum ButtonKind
		{
			Standard,
			Context
		}

		/// <summary>
		/// The button that closed a dialog.
		/// </summary>
		public enum DialogChoice
		{
			Cancel = 0,
			Yes = 1,
			No = 2,
			BHE = Yes,
			BHF = No
		}

		public delegate void DialogCallback(DialogChoice choice);

		/// <summary>
		/// Gives the text of entry index of a list or selector.
		/// </summary>
		public delegate string bno(int index, MenuItem item);

		/// <summary>
		/// One entry of a popup menu: its text and what it does.
		/// </summary>
		public class bnd
		{
			public string Text;
			public Action Action;

			public bnd(string text, Action action)
			{
				this.Text = text;
				this.Action = action;
			}
		}
	}
}
