namespace App.Pictures
{
	using System;
	using System.Collections.Generic;
	using Engine;
	using Tutorials;

	/// <summary>
	/// Content and scroll state of a list item.
	/// </summary>
	internal class PageSettings
	{
		public class ScrollBarLayout
		{
			public float ContentWidth;
			public float BarX;
			public float ThumbTop;
			public float ThumbBottom;
			public float ThumbHeight;
		}

		public int ItemsPerPage = 1;
		public int ItemCount;
		public int SelectedIndex = -1;
		public int MaxLength;
		public float ScrollPosition;
		public float DragStartY;
		public float LastY;
		public float PreviousY;
		public float DragStartScroll;
		public float FlickVelocity;
		public double LastTime;
		public double PreviousTime;
		public bool HasScrollBar;
		public bool NoLetterSearch;
		public bool UseSourceTexts;
		public List<ColourRGBA?> ItemColours;
		public LocalizedText[] Texts;
		public string[] Strings;
		public Func<int, MenuItem, LocalizedText> TextProvider;
		public Func<int, MenuItem, string> StringProvider;
		public object Source;
		public ScrollBarLayout ScrollBar = new ScrollBarLayout();
		/// <summary>Selection being changed by a key or click, committed by CommitSelection.</summary>
		public int PendingIndex = -1;
		/// <summary>Time of the last accepted stick repeat.</summary>
		public double LastAxisTime;
	}

	/// <summary>
	/// Picture drawn over an item: none (Mode 0), a picture sheet (2) or a texture with blend mode
	/// Mode - 4.
	/// </summary>
	internal class PictureState
	{
		public sbyte Mode;
		public ManagedTexture Texture;
		public PictureSheet Sheet;
		public bool UseTexCoords;
		public bool Animate;
		public TexCoords TexCoords = new TexCoords(true);
		public float Speed = 1f;
		public float[] Insets = new float[5];
	}

	/// <summary>
	/// Meshes, range and colours of a progress ring.
	/// </summary>
	internal class RingState
	{
		public TriangleBuffer ProgressMesh;
		public TriangleBuffer InnerMesh;
		public TriangleBuffer OuterMesh;
		public float Maximum = 1f;
		public float Value = 0.5f;
		public ColourRGBA ProgressColour;
		public ColourRGBA InnerColour;
		public ColourRGBA OuterColour;
	}

	/// <summary>
	/// Entries and selection of a selector (an item that steps through a list with arrows) or a
	/// drop-down.
	/// </summary>
	internal class RadioState
	{
		/// <summary>Entry under the pointer in an open drop-down, -1 for none.</summary>
		public int Bea = -1;
		/// <summary>Arrows shown.</summary>
		public bool BEv = true;
		/// <summary>Wraps around at the ends.</summary>
		public bool BEz;
		/// <summary>Selected entry.</summary>
		public int BEW;
		/// <summary>Entry count.</summary>
		public int BEw;
		public WindowInput.bno BEX;
		public LocalizedText[] BEY;
		/// <summary>Source object of the entries (only cleared).</summary>
		public object BEx;
		public string[] BEy;
		/// <summary>Drop-down list open.</summary>
		public bool IsOpen;
	}

	/// <summary>
	/// Options applied while a value is set on an item.
	/// </summary>
	public class ValueOptions
	{
	}
}
