/*
 * Shows a scrolling list of text lines inside a menu group. Text comes in through SetText,
 * AddLines, SetWrappedText or SetNumbered, and LoadLines splits it into LineEntry records. Every
 * load ends in UpdateLayout, which works out how many whole lines fit, creates or drops the
 * vertical scroll bar, and binds the bar to the shared fractional first-line holder pih_SELLIN_t.
 * Drawing, hit testing, touch scrolling and wheel handling all read or move that one holder. Each
 * input handler calls Capture_ScrollValue before it acts and Notify_ScrollChanged afterwards, so
 * ScrollChanged fires only when the bar value really changes.
 */
using System;
using Engine;
using Common;
using Tutorials;
using App.Pictures;

namespace App.CameraWindows {
	
	/// <summary>
	/// A panel showing lines of text, with much more control over
	/// the text - like selection and allowing to manually scroll through it.
	/// </summary>
	public class ScrollingTextPanel : MenuItem {


		#region Decl

		/// <summary>
		/// Receives the new scroll bar value, or null once no scroll bar is shown.
		/// </summary>
		public delegate void ScrollChangedHandler (System.Nullable <float> pos);
		/// <summary>
		/// Called from Notify_ScrollChanged only when the captured bar value differs from the
		/// previous capture; Reset sets it back to null.
		/// </summary>
		public ScrollChangedHandler ScrollChanged = null;


		/// <summary>
		/// Both places that create the scroll bar slider pass this id.
		/// </summary>
		public const string ScrollBarId = "MWIN_ED_VS_ID";


		/// <summary>
		/// Helps to specify a range of lines.
		/// </summary>
		public class LineSelection {
			/// <summary>
			/// Zero-based and inclusive at both ends; SetSelection accepts a range only when
			/// FirstLine &lt;= LastLine and both lie within the line count.
			/// </summary>
			public int FirstLine = 0;
			public int LastLine = 0;

			public LineSelection()
			{}

			public LineSelection (int idxf, int idxl)
			{
				FirstLine = idxf;
				LastLine = idxl;
			}

			/// <summary>
			/// A one-line selection, as created when a press starts selecting.
			/// </summary>
			public LineSelection (int idxf)
			{
				FirstLine = idxf;
				LastLine = idxf;
			}
		}




		/// <summary>
		/// Lines of text and their information.
		/// </summary>
		LineEntry [] linInf = null;
		/// <summary>
		/// One entry per text line. Text holds the line after tabs are expanded, the prefix is
		/// added and a trailing carriage return is removed.
		/// </summary>
		class LineEntry {
			public LocalizedText Text = null;

			/// <summary>
			/// Line notice colour, if any.
			/// </summary>
			public ColourRGBA? Colour = null;
		}




		/// <summary>
		/// Space between interactive parts and the borders of this
		/// panel.
		/// </summary>
		float border_horiz = 2;
		float border_vert = 2;


		/// <summary>
		/// The area inside the borders in which the lines are shown.
		/// </summary>
		Dimension piDims;


		/// <summary>
		/// How many lines can be visible at a time.
		/// </summary>
		int pihLinSCHC = 0;


		/// <summary>
		/// Whether a vertical scroll bar is present.
		/// </summary>
		bool pihSCBAR = false;


		/// <summary>
		/// Whether lines can be selected.
		/// </summary>
		bool boundprops_ENAB_SelM = true;


		/// <summary>
		/// Current inclusive line range, or null when nothing is selected; each LoadLines call that
		/// stores lines sets it back to null.
		/// </summary>
		LineSelection piTextSel = null;


		/// <summary>
		/// If "piTextSel" is not null, this is the line for which the selection
		/// has begun.
		/// </summary>
		int pih_TStSlin = 0;


		/// <summary>
		/// Whether to draw the bounds of this panel.
		/// </summary>
		bool pih_DRAWBOUNDS;


		/// <summary>
		/// Whether to draw line numbers next to lines stored in this text editor.
		/// </summary>
		bool pih_SLIN = true;


		/// <summary>
		/// Drag scrolling on touch devices.
		/// </summary>
		TouchScroller pihTouchScroll;


		/// <summary>
		/// The scroll bar.
		/// </summary>
		OptionSlider pihCUIib_SCROLLBAR = null;


		/// <summary>
		/// The scroll bar value last reported to "ScrollChanged".
		/// </summary>
		float? pih_lastScrollVal;


		/// <summary>
		/// The first visible line; may be fractional.
		/// </summary>
		FloatHolder pih_SELLIN_t = new FloatHolder (0);

		#endregion






		#region Loading and unloading



		/// <summary>
		/// Constructor.
		/// </summary>
		public ScrollingTextPanel (WindowInput thl, string tag, ButtonGroup par, string dciBackgr,
		  float x, float y, float w, float h) : base (thl, tag, par, MenuItem.MenuItemKind.TextPanel, dciBackgr, "",
		  x, y, w, h) {
			
			// The constructor goes on to read thl.Skin and thl.Context, so a missing input or
			// context is reported here first.
			Log.Assert (thl != null && thl.Context != null, "");


			// Initialises essential data.
			Reset ();

			// With a skin, the bar is created at once along the panel's right edge at full height,
			// then hidden until UpdateLayout finds more lines than fit. Without a skin it stays
			// null, and UpdateLayout creates it when it is needed.
			if (thl.Skin != null) {
				WindowInput.ItemMetrics metrics = thl.MetricsTable [(int)thl.GetMetricsIndex ()];
				pihCUIib_SCROLLBAR = new OptionSlider (thl, ScrollBarId, par, "MWIN_TEXBUT_DEFAULT", null,
				  x + w - metrics.ScrollBarWidth, y, metrics.ScrollBarWidth, h);
				pihCUIib_SCROLLBAR.Configure_Vert_Slider (0, 1, 0.1, 0.01);
				pihCUIib_SCROLLBAR.AddValue (0, false);
				pihCUIib_SCROLLBAR.Hide ();
				// The line width ignores the bar here because the bar starts hidden; UpdateLayout
				// narrows it once the bar is shown.
				piDims.W = Bounds.W - border_horiz - border_horiz;
			} else {
				pihCUIib_SCROLLBAR = null;
				piDims.W = Bounds.W - border_horiz - border_horiz;
			}

			// OnLayoutChanged checks this field and skips layout while it is still null.
			pihTouchScroll = new TouchScroller (thl.Context);
			// NeedsRefresh serves as the open flag. SetText, AddLines and SetNumbered log a
			// warning and do nothing while it is false, and Close clears it.
			NeedsRefresh = true;
		}


		/// <summary>
		/// Puts a panel in place of an item of a group, at its place and size.
		/// </summary>
		public static ScrollingTextPanel ReplaceItem (MenuItem item) {
			// The new panel takes the old item's screen, id, group, local bounds and alignment.
			ButtonGroup group = item.GetGroup ();
			Dimension area = item.LocalBounds;
			ScrollingTextPanel panel = new ScrollingTextPanel (item.Screen, item.Id, group, "MWIN_TEXBUT_DEFAULT", area.X, area.Y, area.W, area.H);
			panel.SetAlignment (item.Alignment);
			// The panel goes into the old item's slot, so the group's item order stays the same.
			group.Items [group.Items.IndexOf (item)] = panel;
			return panel;
		}


		~ScrollingTextPanel() {
			pihCUIib_SCROLLBAR = null;
			ReleaseLines ();

			Reset ();
		}



		public override void Reset() {
			border_horiz = 2;
			border_vert = 2;

			pihSCBAR = false;

			boundprops_ENAB_SelM = true;

			piTextSel = null;

			pih_DRAWBOUNDS = true;

			// This overrides the field initialiser; because the constructor calls Reset, line
			// numbers stay off until SetNumbered asks for them.
			pih_SLIN = false;

			pih_SELLIN_t.Set (0);

			Kind = MenuItem.MenuItemKind.TextPanel;

			// Any listener attached before Reset is dropped.
			ScrollChanged = null;
		}



		public void SetSelectable (bool selectable) {
			boundprops_ENAB_SelM = selectable;
		}



		/// <summary>
		/// Closes this panel; text can no longer be set afterwards.
		/// </summary>
		public void Close() {
			// After this, NeedsRefresh is false, so SetText, AddLines and SetNumbered refuse to
			// load. ClearText does not check the flag.
			ReleaseLines ();
			NeedsRefresh = false;
		}


		public void ReleaseLines() {
			linInf = null;
			GC.Collect ();
		}

		#endregion Loading and unloading







		#region Text


		/// <summary>
		/// A null text clears the lines and re-runs layout, which also removes the scroll bar.
		/// </summary>
		public void ClearText() {
			LoadLines (null, false, null, null);
			Screen.Redraw ();
		}


		public void SetText (string text) {
			if (!NeedsRefresh) {
				Log.Warn (null);
				return;
			}
			LoadLines (text, false, null, null);
			Screen.Redraw ();
		}


		/// <summary>
		/// Sets text wrapped at spaces to the width left beside the scroll bar, so no line is cut.
		/// </summary>
		public void SetWrappedText (string text) {
			// Every font lookup in this panel calls DrawImageLayer first and then fetches the font
			// at ImageIndex.
			DrawImageLayer ();
			FontFace font = Screen.Fonts.Get (ImageIndex);
			if (font != null && text != null) {
				WindowInput.ItemMetrics metrics = GetItemMetrics ();
				// The wrap width is the panel width minus both borders, one bar width (reserved
				// whether or not the bar shows) and twice the TextStyle metric. For example, width
				// 300, borders 2, bar 16 and style 4 give 300-4-16-8 = 272.
				text = string.Join ("\n", font.WrapText (text, Bounds.W - border_horiz * 2 - metrics.ScrollBarWidth - metrics.TextStyle * 2));
			}
			// When the font or the text is null, the text is passed on unwrapped; a null text
			// clears the panel.
			SetText (text);
		}


		/// <summary>
		/// Appends lines and scrolls to the end of the text.
		/// </summary>
		public void AddLines (string text, string prefix = null, ColourRGBA? colour = null) {
			if (!NeedsRefresh) {
				Log.Warn (null);
				return;
			}
			LoadLines (text, true, prefix, colour);
			// Moves the view so that the newly appended last lines are visible.
			ClampScroll ();
			Screen.Redraw ();
		}


		public void SetNumbered (string path, bool numbered = false) {
			if (!NeedsRefresh) {
				Log.Warn (null);
				return;
			}
			pih_SLIN = numbered;
			// The file's text is loaded as it is; a null result clears the panel through
			// LoadLines.
			string text = FileStorage.ReadText (path);
			LoadLines (text, false, null, null);
			Screen.Redraw ();
		}


		/// <summary>
		/// Splits the text into LineEntry records, either replacing the stored lines or appending
		/// to them. A null text clears the lines unless appending, and every path ends in
		/// UpdateLayout.
		/// </summary>
		void LoadLines (string text, bool append = false, string prefix = null, ColourRGBA? colour = null) {
			if (text == null) {
				if (!append) {
					ReleaseLines ();
				}
				UpdateLayout ();
				return;
			}

			string [] parts;
			// Tabs become four spaces before splitting, so each line's width is measured in
			// spaces.
			if (text.Contains ("\t")) {
				parts = text.Replace ("\t", "    ").Split ('\n');
			} else {
				parts = text.Split ('\n');
			}

			if (parts == null || parts.Length == 0) {
				if (!append) {
					ReleaseLines ();
				}
				UpdateLayout ();
				return;
			}

			// A fresh array is built when replacing, or when appending with no lines yet. For
			// example, "a\r\nb" with prefix "> " gives the entries "> a" and "> b", both with the
			// given colour.
			if (!append || linInf == null) {
				linInf = new LineEntry [parts.Length];
				for (int i = 0;  i < parts.Length;  ++i) {
					LineEntry entry = new LineEntry ();
					// The split on '\n' leaves the '\r' of CRLF endings at each line's end;
					// TrimEnd removes it.
					entry.Text = new LocalizedText (prefix + parts [i].TrimEnd ('\r'));
					entry.Colour = colour;
					linInf [i] = entry;
				}
			} else {
				int oldLen = linInf.Length;
				// Array.Resize copies the existing entries into a longer array, so they keep their
				// positions and colours, and the new lines follow them.
				Array.Resize (ref linInf, oldLen + parts.Length);
				for (int i = 0;  i < parts.Length;  ++i) {
					LineEntry entry = new LineEntry ();
					entry.Text = new LocalizedText (prefix + parts [i].TrimEnd ('\r'));
					entry.Colour = colour;
					linInf [oldLen + i] = entry;
				}
			}

			// Line indices may now point at different text, so the selection is dropped.
			piTextSel = null;
			UpdateLayout ();
		}


		/// <summary>
		/// Always returns an array, which is empty when there is no text; entries without text
		/// become null.
		/// </summary>
		public string [] GetLines() {
			if (linInf == null) {
				return new string [0];
			}

			string [] rets = new string [linInf.Length];
			for (int i = 0;  i < linInf.Length;  ++i) {
				LineEntry entry = linInf [i];
				rets [i] = (entry != null && entry.Text != null) ? TextExtensions.TextOrNull (entry.Text) : null;
			}
			return rets;
		}


		/// <summary>
		/// Get the current selection.
		/// </summary>
		/// <returns>Current selection or null if nothing is selected.</returns>
		public string [] GetSelectedLines() {
			if (linInf == null || piTextSel == null) {
				return null;
			}
			// A reversed range is reported and yields null, which also avoids a negative array
			// size.
			if (piTextSel.LastLine < piTextSel.FirstLine) {
				Log.Fail ((Log.LogCategory)null);
				return null;
			}

			string [] vt = new string [piTextSel.LastLine -
				piTextSel.FirstLine + 1];
			for (int a = piTextSel.FirstLine;  a <= piTextSel.LastLine;  ++a) {
				// Any index outside the stored lines aborts the whole result, so a partial array
				// is never returned.
				if (a < 0 || a >= linInf.Length) {
					Log.Error ("No line at " + a.ToString ());
					return null;
				}
				LineEntry entry = linInf [a];
				vt [a - piTextSel.FirstLine] = (entry != null && entry.Text != null) ? TextExtensions.TextOrNull (entry.Text) : null;
			}
			return vt;
		}


		/// <summary>
		/// Returns the live object rather than a copy, so changing it alters the selection without
		/// the checks in SetSelection.
		/// </summary>
		public LineSelection GetSelection() {
			return piTextSel;
		}


		/// <summary>
		/// Change the current selection.
		/// </summary>
		/// <param name="sel">New selection or null to reset.</param>
		/// <returns>True iff the selection was applied.</returns>
		public bool SetSelection (LineSelection sel) {
			// A null selection clears the current one and always succeeds.
			if (sel == null) {
				piTextSel = null;
				return true;
			}

			// Both ends are checked against the current count, so with no text every non-null
			// selection is refused.
			if (sel.FirstLine < 0 || sel.FirstLine >= GetLineCount ()) {
				Log.Error ("Bad first line num: " + sel.FirstLine.ToString ());
				return false;
			}
			if (sel.LastLine < 0 || sel.LastLine >= GetLineCount ()) {
				Log.Error ("Bad last line num: " + sel.LastLine.ToString ());
				return false;
			}
			if (sel.LastLine < sel.FirstLine) {
				Log.Error (string.Format ("Bad selection ({0},{1}).",
				  sel.FirstLine, sel.LastLine));
				return false;
			}

			// An existing selection object is updated in place, so a reference obtained earlier
			// from GetSelection sees the new range.
			if (piTextSel == null) {
				piTextSel = new LineSelection (sel.FirstLine, sel.LastLine);
			} else {
				piTextSel.FirstLine = sel.FirstLine;
				piTextSel.LastLine = sel.LastLine;
			}
			return true;
		}


		/// <summary>
		/// The whole text.
		/// </summary>
		/// <returns>The text.</returns>
		public string GetText() {
			if (linInf == null) {
				return null;
			}
			// Lines are joined with '\n', and null lines add nothing. The final TrimEnd removes
			// every trailing '\n', so trailing empty lines vanish: "a", "", "" gives "a".
			string ncons = "";
			for (int i = 0;  i < linInf.Length;  ++i) {
				LineEntry entry = linInf [i];
				string line = (entry != null && entry.Text != null) ? TextExtensions.TextOrNull (entry.Text) : null;
				ncons = ncons + line + "\n";
			}
			ncons = ncons.TrimEnd ('\n');
			return ncons;
		}


		/// <summary>
		/// Gets the text containing the lines from the last
		/// text selection if any.
		/// </summary>
		/// <returns>
		/// Null iff no lines selected. Otherwise returns
		/// that selection.
		/// </returns>
		public string GetSelectedText() {
			if (linInf == null)
				return null;
			if (piTextSel == null) {
				return null;
			}

			string nb = "";
			// Joined the same way as GetText, so trailing empty lines in the selection are dropped
			// too.
			for (int i = piTextSel.FirstLine;  i <= piTextSel.LastLine;  ++i) {
				LineEntry entry = linInf [i];
				string line = (entry != null && entry.Text != null) ? TextExtensions.TextOrNull (entry.Text) : null;
				nb = nb + line + "\n";
			}
			nb = nb.TrimEnd ('\n');
			return nb;
		}


		public int GetLineCount() {
			if (linInf == null) {
				return 0;
			}
			return linInf.Length;
		}

		#endregion Text






		#region Text scrolling


		/// <summary>
		/// Set the first line that should be visible on the panel. This position
		/// is relative to the ends of the text, not to the panel. Meaning that line 0
		/// is the first line of the text, and last line is last line of the text.
		/// </summary>
		/// <param name="pos">Position of the line to view.</param>
		public void ScrollToLine (int pos) {
			// Positions outside 0..count-1 are ignored silently. The whole line number is stored
			// in the fractional holder, and layout then reapplies it to the bar and the touch
			// scroller.
			if (GetLineCount () <= 0) {
				return;
			}

			if (pos < 0 || pos >= GetLineCount ()) {
				return;
			}

			pih_SELLIN_t.Set (pos);
			UpdateLayout ();
		}


		/// <summary>
		/// Scrolls so that the last lines of the text are visible.
		/// </summary>
		public void ClampScroll() {
			if (linInf == null || linInf.Length == 0) {
				return;
			}
			// When fewer lines exist than fit on the panel, there is nothing to scroll.
			if (linInf.Length < pihLinSCHC) {
				return;
			}

			float prev = pih_SELLIN_t.Get ();
			pih_SELLIN_t.Set (GetLineCount () - pihLinSCHC);
			UpdateLayout ();
			if (pih_SELLIN_t.Get () != prev) {
				Screen.Redraw ();
			}
		}


		public int GetFirstVisibleLine() {
			if (pih_SELLIN_t.Get () < 0) {
				return 0;
			}
			return (int)pih_SELLIN_t.Get ();
		}


		public int GetLastVisibleLine() {
			int last = (int)pih_SELLIN_t.Get () + pihLinSCHC - 1;
			if (last >= GetLineCount ()) {
				return GetLineCount () - 1;
			}
			return last;
		}


		public int GetVisibleLineCount() {
			int first = GetFirstVisibleLine ();
			// A negative count, as with no lines, becomes 0.
			int count = GetLastVisibleLine () - first + 1;
			if (count < 0) {
				return 0;
			}
			return count;
		}


		/// <summary>
		/// Maps a visible row to a text line index; the result is not clamped to the line count.
		/// </summary>
		public int GetLineIndex (int visibleIdx) {
			return GetFirstVisibleLine () + visibleIdx;
		}


		public void RequestRedraw() {
			Screen.Redraw ();
		}


		public void RequestRedrawNow() {
			Screen.Redraw ();
		}


		/// <summary>
		/// Returns null whenever no scroll bar is shown.
		/// </summary>
		public float? GetScrollPosition()
		{
			if (!pihSCBAR)
				return null;
			if (pihCUIib_SCROLLBAR == null)
				return null;

			return pihCUIib_SCROLLBAR.Get_ValueFirst ();
		}


		/// <summary>
		/// Fitted to scroll bar.
		/// </summary>
		/// <param name="val"></param>
		public void SetScrollPosition (float val, bool redr, bool showerr=true)
		{
			// With showerr false, callers can try this quietly while the bar may be absent.
			if (!pihSCBAR || pihCUIib_SCROLLBAR == null)
			{
				if (showerr)
					Log.Error ("Scrollbar is not on.");
				return;
			}
			if (val < 0)
			{
				Log.Error ("Bad pos: " + val.ToString ());
				return;
			}

			pihCUIib_SCROLLBAR.SetVerticalSliderValue (val, redr);
		}

		#endregion Text scrolling







		#region Dimensions and scroll bar


		/// <summary>
		/// Recomputes the inner line area and the visible line count, reconfigures touch scrolling
		/// on mobile, and then shows or removes the bar. Returns true only when the bar is shown.
		/// </summary>
		public bool UpdateLayout() {
			WindowInput.ItemMetrics metrics = GetItemMetrics ();

			piDims.X = Bounds.X + border_horiz;
			piDims.Y = Bounds.Y + border_vert;
			piDims.W = Bounds.W - border_horiz - border_horiz;
			piDims.H = Bounds.H - border_vert - border_vert;

			// This has to follow the piDims update, because it divides piDims.H by the line
			// height.
			Compute_Lines_VisibleAtOnce ();

			// The touch scroller's range runs from 0 to the lines that do not fit: 50 lines with
			// 10 visible give 0..40, starting at the current position.
			if (Platform2.IsMobileDetected ()) {
				float maxScroll;
				if (pihLinSCHC >= GetLineCount ()) {
					maxScroll = 0;
				} else {
					maxScroll = GetLineCount () - pihLinSCHC;
				}

				Dimension touchArea = Bounds;
				// When every line fits, the touch area is narrowed by one bar width.
				if (pihLinSCHC >= GetLineCount ()) {
					touchArea.W -= metrics.ScrollBarWidth;
				}

				if (GetLineCount () > 0 && pihLinSCHC > 0) {
					pihTouchScroll.Configure (ref touchArea, true, false, 0, 0, 0, 0, 0, false, true,
					  pih_SELLIN_t.Get (), 0, maxScroll, pihLinSCHC * Bounds.H / Bounds.H, 0, true, 1);
				} else {
					pihTouchScroll.Disable ();
				}
			}

			// Captured before the bar may change, so the Notify calls below compare against the
			// earlier value.
			Capture_ScrollValue ();

			// When every line fits, the bar is detached and dropped, the view returns to the top
			// and the method returns false. A later layout that needs a bar creates a new one
			// below.
			if (pihLinSCHC >= GetLineCount ()) {
				pihSCBAR = false;
				if (pihCUIib_SCROLLBAR != null) {
					pihCUIib_SCROLLBAR.SetContextClickHandler (null, 0, 0, false);
					pihCUIib_SCROLLBAR = null;
				}
				pih_SELLIN_t.Set (0);
				Notify_ScrollChanged ();
				return false;
			}


			// Create scroll bar.
			if (pihCUIib_SCROLLBAR == null) {
				pihCUIib_SCROLLBAR = new OptionSlider (Screen, ScrollBarId,
				  Group, "MWIN_TEXBUT_DEFAULT", null, 0, 0, 1, 1);
				pihCUIib_SCROLLBAR.Configure_Vert_Slider (0, 1, 0.1, 0.01);
				pihCUIib_SCROLLBAR.AddValue (0, false);
			}

			// The bar sits at the right edge inside the border of Area and spans the inner height.
			Dimension barDims = new Dimension (Area.X + Area.W - border_horiz - metrics.ScrollBarWidth, 0,
			  metrics.ScrollBarWidth, 0);
			pihCUIib_SCROLLBAR.Invalidate ();
			barDims.Y = Area.Y + border_vert;
			barDims.H = Area.H - border_vert - border_vert;
			pihCUIib_SCROLLBAR.SetBounds (ref barDims);
			pihCUIib_SCROLLBAR.Invalidate ();
			// The range runs from 0 to the line count minus the visible lines, 40 for 50 lines
			// with 10 visible, so the top position cannot move past the last full page.
			pihCUIib_SCROLLBAR.SetRange (0, GetLineCount () - pihLinSCHC, pihLinSCHC, 1);
			// Binds the bar to pih_SELLIN_t, the same holder that drawing and line hit testing
			// read.
			pihCUIib_SCROLLBAR.BindValue (pih_SELLIN_t, 1, false);

			// The line area is narrowed by the bar's actual width.
			piDims.W = Bounds.W - border_horiz - border_horiz - pihCUIib_SCROLLBAR.Area.W;

			// A newly created bar is engaged when the panel already is, so its state matches the
			// panel's.
			if (base.IsEngaged) {
				pihCUIib_SCROLLBAR.Engage ();
			}

			// The bar made with the panel starts hidden; it shows once the lines need it.
			pihCUIib_SCROLLBAR.Show ();
			pihSCBAR = true;
			Notify_ScrollChanged ();
			return true;
		}


		/// <summary>
		/// Does nothing without a listener; otherwise it stores the bar value, or null when no bar
		/// is shown.
		/// </summary>
		void Capture_ScrollValue() {
			if (ScrollChanged == null) {
				return;
			}
			if (!pihSCBAR || pihCUIib_SCROLLBAR == null) {
				pih_lastScrollVal = null;
				return;
			}
			pih_lastScrollVal = pihCUIib_SCROLLBAR.Get_ValueFirst ();
		}


		/// <summary>
		/// Fires only on change. For example, a previous value of 3 and a current value of 5 fire
		/// with 5, and a bar removal after a value fires with null.
		/// </summary>
		void Notify_ScrollChanged() {
			if (ScrollChanged == null) {
				return;
			}
			float? previous = pih_lastScrollVal;
			Capture_ScrollValue ();
			if (pih_lastScrollVal != previous) {
				ScrollChanged (pih_lastScrollVal);
			}
		}


		/// <summary>
		/// Gets the number of lines that can be displayed at any time,
		/// depending on the height of the lines in the text.
		/// </summary>
		void Compute_Lines_VisibleAtOnce() {
			// Starts at zero, so any early return below leaves no visible lines.
			pihLinSCHC = 0;

			DrawImageLayer ();
			FontFace font = Screen.Fonts.Get (ImageIndex);
			if (font == null) {
				return;
			}


			float min_hg = font.GetLineHeight ();

			if (min_hg <= 0) {
				return;
			}


			if (piDims.H <= 0) {
				return;
			}


			// For example, an inner height of 100 and a line height of 18 give floor(5.55) = 5;
			// partial lines do not count.
			pihLinSCHC = Interpolation.Floor (piDims.H / min_hg);
		}


		/// <summary>
		/// Skipped until the constructor has created the touch scroller.
		/// </summary>
		internal override void OnLayoutChanged() {
			if (pihTouchScroll == null) {
				return;
			}

			UpdateLayout ();

			Screen.Redraw ();
		}


		/// <summary>
		/// Only index 1 reports the panel's single vertical bar; any other index gives false.
		/// </summary>
		public bool HasScrollBar (sbyte idx) {
			if (idx == 1 && pihCUIib_SCROLLBAR != null) {
				return true;
			}
			return false;
		}

		#endregion Dimensions and scroll bar








		#region Drawing


		/// <summary>
		/// Drawing order is bounds, kind-specific drawing, lines and then the activation callback,
		/// with the bar drawn last on top inside the container bounds.
		/// </summary>
		internal override void Update() {
			if (!CanDraw ()) {
				return;
			}

			Renderer.ItemState state = GetDisplayState ();
			if (pih_DRAWBOUNDS) {
				DrawInBounds (state);
			}
			DrawByKind (state);
			DrawContent (state);
			OnActivate?.Invoke (this, ref Bounds, state, ActivationData);

			// Draw scroll bar
			if (pihCUIib_SCROLLBAR != null) {
				SubmitContainerBounds ();
				pihCUIib_SCROLLBAR.Tick ();
				FlushLayout ();
			}

			RefreshLayout ();
		}



		internal override void DrawContent (Renderer.ItemState state) {
			if (linInf == null) {
				return;
			}

			DrawImageLayer ();
			FontFace font = Screen.Fonts.Get (ImageIndex);
			if (font == null) {
				return;
			}

			WindowInput.ItemMetrics metrics = GetItemMetrics ();
			bool submit = Screen.Batch.IsActive ();
			FontFace.Alignment align = Alignment;

			// Line x and width come from Bounds minus the borders, not from piDims.W.
			float x = Bounds.X + border_horiz;
			float w = Bounds.W - border_horiz - border_horiz;
			float lineHeight = font.GetLineHeight ();
			float offset = -(pih_SELLIN_t.Get () - (int)pih_SELLIN_t.Get ());
			int line_start = GetFirstVisibleLine ();
			int line_end = GetLastVisibleLine () + 1;
			float bottom = piDims.Y + piDims.H;

			bool voidcolour = false;
			float vdistlns = 35;

			ColourRGBA linecol = new ColourRGBA (1, 1, 1, 0.2f);

			for (int i = line_start;  i <= line_end;  ++i) {

				float ylinpos = (i - (int)pih_SELLIN_t.Get () + offset) * lineHeight + piDims.Y;


				// Don't draw if not inside lines...
				if (ylinpos < 0  ||
				  ylinpos >= Graphics.Viewport.GetBounds ().H - lineHeight ||
				  i >= linInf.Length)
				{
					// Lines above the screen, too near the viewport bottom or past the stored text
					// are skipped. The loop runs one line past the last visible one so that a
					// partly scrolled-in line can still draw.
					continue;
				}

				LineEntry nvp = linInf [i];
				if (nvp == null) {
					continue;
				}
				// Without line numbers, empty lines are skipped entirely; with numbers they still
				// get their number.
				if (!pih_SLIN && !TextExtensions.HasText (nvp.Text)) {
					continue;
				}


				// Clip to the area of the lines.
				float ylinend = ylinpos + lineHeight;
				// A line fully inside the area gets a full-height clip. Otherwise the clip start
				// moves down to the area top, and the height is cut by any overflow past the
				// bottom: a line ending at 130 with the bottom at 120 loses 10.
				if (ylinpos >= piDims.Y && ylinend <= bottom) {
					SubmitClipped (x, ylinpos, w, lineHeight);
				} else {
					float clipY = ylinpos;
					if (clipY < piDims.Y) {
						clipY = piDims.Y;
					}
					float clipH = lineHeight;
					if (ylinend > bottom) {
						clipH -= ylinend - bottom;
					}
					SubmitClipped (x, clipY, w, clipH);
				}

				font.BeginBatch (1);

				if (pih_SLIN) {
					// Print with line numbers
					if (piTextSel != null && i >= piTextSel.FirstLine && i <= piTextSel.LastLine) {
						// The number is green when its line is selected, and otherwise a faint
						// white at 20% alpha.
						ApplyTint (font, (ColourRGBA)Colour.Green);
					} else {
						ApplyTint (font, linecol);
					}
					Screen.DrawText (ImageIndex, align, metrics.TextStyle, x, ylinpos, w, lineHeight, null,
					  new LocalizedText ((i + 1).ToString () + ":"), Container.GetLayer (), false, false);
					// The line text is shifted 35 units right of the number; the shift is undone
					// after drawing so the next line starts at the left again.
					x += vdistlns;
				}

				//
				// Draw lines normally
				//
				if (nvp.Colour.HasValue) {
					// A line's own colour wins over selection green. voidcolour records that a
					// tint is active, so the next plain line resets it, and the check after the
					// loop leaves the font untinted.
					ApplyTint (font, nvp.Colour.Value);
					voidcolour = true;
				} else if (piTextSel != null && i >= piTextSel.FirstLine && i <= piTextSel.LastLine) {
					ApplyTint (font, (ColourRGBA)Colour.Green);
					voidcolour = true;
				} else if (voidcolour || pih_SLIN) {
					ApplyTint (font, null);
					voidcolour = false;
				}

				// With line numbers on, an empty line shows only its number.
				if (!pih_SLIN || TextExtensions.HasText (nvp.Text)) {
					Screen.DrawText (ImageIndex, align, metrics.TextStyle, x, ylinpos, w, lineHeight, null,
					  nvp.Text, Container.GetLayer (), false, false);
				}

				if (pih_SLIN) {
					x -= vdistlns;
				}

				font.EndBatch ();
			}


			if (voidcolour) {
				ApplyTint (font, null);
			}

			// Inside an active batch the content is submitted to it; otherwise it is flushed at
			// once.
			if (submit) {
				SubmitDraw ();
				return;
			}
			FlushLayout ();
		}

		#endregion Drawing








		#region Mouse


		/// <summary>
		/// Only on mobile: a tap while the touch scroller is enabled stops it, unless the bar is
		/// being dragged, and deactivates the bar.
		/// </summary>
		internal override bool TryActivate() {
			if (!Platform2.IsMobileDetected ()) {
				return false;
			}
			if (!CanActivate ()) {
				return false;
			}

			if (pihTouchScroll.IsEnabled ()) {
				if (pihCUIib_SCROLLBAR == null || !pihCUIib_SCROLLBAR.IsDragging ()) {
					pihTouchScroll.Stop ();
					if (pihCUIib_SCROLLBAR != null) {
						pihCUIib_SCROLLBAR.SetActive (false);
					}
				}
			}
			return true;
		}



		internal override bool HandleMouseButton (sbyte sHuf, bool disp,
		  byte clic, bool rec_msgs) {
			// Captured first, so every exit path's Notify compares against the value from before
			// this event.
			Capture_ScrollValue ();

			if (pihCUIib_SCROLLBAR != null) {
				// The event goes to the bar when the bar already holds a touch or the pointer is
				// over it, and the panel does nothing else. On mobile the touch scroller is then
				// moved to the new position so both agree.
				if (pihCUIib_SCROLLBAR.TouchState != 0 ||
				  Screen.IsPointerInside (ref pihCUIib_SCROLLBAR.Bounds, null)) {
					bool ret = pihCUIib_SCROLLBAR.HandleMouseButton (sHuf,
					  disp, clic, rec_msgs);

					if (Platform2.IsMobileDetected () && pihTouchScroll.IsEnabled ()) {
						pihTouchScroll.SetPosition (pih_SELLIN_t.Get ());
					}
					Notify_ScrollChanged ();
					return ret;
				}
			}


			// When the base rejects the event, the selection is cleared.
			if (!base.HandleMouseButton (sHuf, disp, clic)) {
				piTextSel = null;
				return false;
			}


			bool touch_handled = false;
			// When the touch scroller consumes a release, handling ends here. When it consumes a
			// press, touch_handled lets a selection made below cancel the tap.
			if (Platform2.IsMobileDetected () && pihTouchScroll.IsEnabled () &&
			  pihTouchScroll.HandleButton (sHuf, disp, ref Screen.Pointer, false, false, rec_msgs)) {
				if (!disp) {
					return true;
				}
				touch_handled = true;
			}


			if (GetLineCount () == 0) {
				Notify_ScrollChanged ();
				return false;
			}


			float mousex = Screen.PointerPos.X;
			float mousey = Screen.PointerPos.Y;


			// Bounds of this interactive part for mouse events.
			bool is_inside = true;
			// The hit test uses piDims, so the borders and the bar strip do not count as lines.
			if (mousex < piDims.X || mousex > piDims.X + piDims.W) {
				is_inside = false;
			}
			if (mousey < piDims.Y || mousey > piDims.Y + piDims.H) {
				is_inside = false;
			}
			if (pihLinSCHC <= 0) {
				is_inside = false;
			}

			float fraction = 0;
			if (is_inside) {
				// This is the height of one row, for example 100 / 5 = 20.
				fraction = piDims.H / pihLinSCHC;
				if (fraction <= 0) {
					is_inside = false;
				}
			}


			if (!is_inside) {
				// Outside the lines, a non-zero button or a release clears the selection. A
				// primary press outside continues with fraction 0 and ends in the else branch
				// below.
				if (sHuf != 0 || !disp) {
					TouchState = 0;
					piTextSel = null;
					Notify_ScrollChanged ();
					return false;
				}
			}


			if (TouchState == 0 && boundprops_ENAB_SelM && fraction > 0) {

				int idx_horH = (int)(pih_SELLIN_t.Get () + (mousey - piDims.Y) / fraction);

				if (idx_horH < 0) {
					return false;
				}
				if (idx_horH >= GetLineCount ()) {
					return false;
				}


				// With an existing selection, Shift or a release only widens it outward to include
				// this line; otherwise a new one-line selection starts.
				if (piTextSel != null && (Graphics.IsShiftDown () || !disp)) {
					// Continue adding to the selection.
					if (idx_horH < piTextSel.FirstLine) {
						piTextSel.FirstLine = idx_horH;
					} else if (idx_horH > piTextSel.LastLine) {
						piTextSel.LastLine = idx_horH;
					}
				} else {
					// Start a selection at this line.
					piTextSel = new LineSelection (idx_horH);
				}

				if (!disp && touch_handled) {
					pihTouchScroll.CancelTap ();
				}
				// A press stores the anchor line, which HandleMouseMove uses to grow or shrink the
				// selection around it.
				if (disp) {
					TouchState = 1;
					pih_TStSlin = idx_horH;
				}
			} else {
				// When a press is already being tracked or selection is off, the state is reset
				// and the event is consumed.
				TouchState = 0;
				Notify_ScrollChanged ();
				return true;
			}

			Notify_ScrollChanged ();
			return false;
		}



		internal override void EndDrag() {
			Capture_ScrollValue ();

			if (pihCUIib_SCROLLBAR != null) {
				pihCUIib_SCROLLBAR.EndDrag ();
			}

			if (Platform2.IsMobileDetected () && pihTouchScroll.IsEnabled ()) {
				pihTouchScroll.HandleButton (0, false, ref Screen.Pointer, true, false, false);
			}

			// Drag did not end inside the panel.
			if (TouchState != 0) {
				piTextSel = null;
				TouchState = 0;
			}

			Notify_ScrollChanged ();
		}



		internal override bool HandleMouseMove() {
			if (!CanTrackMouse ()) {
				return false;
			}

			Capture_ScrollValue ();

			// While the bar is being dragged, moves go to the bar, and layout re-runs so the lines
			// follow.
			if (pihCUIib_SCROLLBAR != null && pihCUIib_SCROLLBAR.TouchState != 0) {
				pihCUIib_SCROLLBAR.HandleMouseMove ();
				Notify_ScrollChanged ();
				UpdateLayout ();
				return true;
			}

			bool moved = false;
			// Touch movement, or an ongoing fling, redraws and consumes the move.
			if (Platform2.IsMobileDetected () && pihTouchScroll.IsEnabled ()) {
				if (pihTouchScroll.HandleMove (ref Screen.Pointer, 0)) {
					moved = true;
				}
				if (pihTouchScroll.IsMoving ()) {
					Screen.Redraw ();
					Notify_ScrollChanged ();
					return true;
				}
			}

			if (moved) {
				Screen.Redraw ();
				Notify_ScrollChanged ();
				return true;
			}


			// Extend the selection while dragging.
			if (piTextSel != null && TouchState != 0 && pihLinSCHC > 0) {
				float fraction = piDims.H / pihLinSCHC;
				if (fraction > 0) {
					int idx = (int)(pih_SELLIN_t.Get () + (Screen.PointerPos.Y - piDims.Y) / fraction);
					if (idx >= 0 && idx < GetLineCount ()) {
						if (idx < piTextSel.FirstLine) {
							piTextSel.FirstLine = idx;
							if (piTextSel.LastLine > pih_TStSlin) {
								piTextSel.LastLine = pih_TStSlin;
							}
						} else if (idx > piTextSel.LastLine) {
							piTextSel.LastLine = idx;
							if (piTextSel.FirstLine < pih_TStSlin) {
								piTextSel.FirstLine = pih_TStSlin;
							}
						} else if (idx < piTextSel.LastLine && idx >= pih_TStSlin) {
							piTextSel.LastLine = idx;
						} else if (idx > piTextSel.FirstLine && idx <= pih_TStSlin) {
							piTextSel.FirstLine = idx;
						}
					}
				}
			}

			Notify_ScrollChanged ();
			return false;
		}



		internal override bool IsScrolling() {
			return pihCUIib_SCROLLBAR != null && pihCUIib_SCROLLBAR.IsScrolling ();
		}



		/// <summary>
		/// Returns true whenever scrolling is allowed, even when the bar does not take the wheel,
		/// so the wheel is not passed on.
		/// </summary>
		internal override bool HandleScrollWheel (float w) {
			if (!CanScroll ()) {
				return false;
			}

			Capture_ScrollValue ();

			if (pihCUIib_SCROLLBAR != null &&
			  pihCUIib_SCROLLBAR.HandleScrollWheel (w)) {
				Notify_ScrollChanged ();
				UpdateLayout ();
				return true;
			}

			Notify_ScrollChanged ();
			return true;
		}

		#endregion Mouse









		#region Key handling


		internal override bool HandleKey (InputCommand command) {
			if (!CanHandleKeys ()) {
				return false;
			}

			bool redr = false;
			switch (command) {
			// Ctrl+A with selection on only requests a redraw; it does not change piTextSel.
			case InputCommand.KeyA:
				if (boundprops_ENAB_SelM && Graphics.IsControlDown ()) {
					redr = true;
				}
				break;
			// Ctrl+C copies the selected lines, or the whole text when nothing is selected, and
			// only when the result has content.
			case InputCommand.KeyC:
				if (Graphics.IsControlDown () && ClipboardUtil.IsAvailable ()) {
					string text = GetSelectedText ();
					if (StringUtil.IsEmpty (text)) {
						text = GetText ();
					}
					if (StringUtil.HasContent (text)) {
						ClipboardUtil.SetText (text);
					}
				}
				break;
			default:
				return base.HandleKey (command, false);
			}

			// The Ctrl+A redraw case goes on to the base with true. Other A or C presses are
			// consumed when selection is on and passed on otherwise.
			if (redr) {
				RequestRedrawNow ();
			} else if (boundprops_ENAB_SelM) {
				return true;
			}
			return base.HandleKey (command, true);
		}


		/// <summary>
		/// The panel ignores window input events.
		/// </summary>
		internal override bool HandleMessage (WindowInput.InputEvent msg) {
			return false;
		}


		internal override void Engage() {
			// The bar is engaged after the panel and disengaged before it, so it follows the
			// panel's state.
			base.Engage ();
			if (pihCUIib_SCROLLBAR != null) {
				pihCUIib_SCROLLBAR.Engage ();
			}
		}


		internal override void Disengage() {
			if (pihCUIib_SCROLLBAR != null) {
				pihCUIib_SCROLLBAR.Disengage ();
			}
			base.Disengage ();
		}

		#endregion Key handling

	}
}
