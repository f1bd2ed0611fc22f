/*
 * Extends MenuItem with a scrollable text list, a picture or texture, three progress-ring meshes
 * and layout helpers that all work through Bounds. Pointer, key and axis handlers change
 * Paging.ScrollPosition, Paging.SelectedIndex and the TouchState value, and DrawItems reads the
 * scroll position back to place the rows. On mobile, HandleClick and HandleDrag record timed
 * pointer samples, TrackFlickVelocity turns them into a velocity on release, and ApplyInertia
 * moves, slows and springs the list back each frame. RebuildMeshes fills the ring meshes that Draw
 * later renders, and the picture setters fill the Picture state that DrawPicture reads.
 */
namespace App.Pictures
{
using System;
using Common;
using Tutorials;

public partial class MenuItem 
{
	/// <summary>
	/// Holds the ring values, colours and the three meshes that RebuildMeshes creates lazily and
	/// ClearRings drops.
	/// </summary>
	internal RingState ringState = new RingState();//base: can be reset by a few functions as needed

	// behaviour:
	public string Id = null;
	public GameContext Graphics = null;
	public WindowInput Screen = null;
	public Window Container = null;
	/// <summary>
	/// When set, Tint.A scales the alpha of the picture sheet and the ring meshes, and DrawPicture
	/// passes Tint to the texture.
	/// </summary>
	public bool HasTint = false;
	public Engine.ColourRGBA Tint;
	public MenuItemKind Kind;
	// size and position
	public Engine.Dimension Bounds = new Engine.Dimension();
	/// <summary>
	/// DrawItems narrows this rectangle to the text column while it draws and then restores it.
	/// </summary>
	public Engine.Dimension ClipBounds = new Engine.Dimension();
	// content pointer
	internal PageSettings Paging = new PageSettings();

	//byte properties:
	internal sbyte TouchState;
	/// <summary>
	/// Distance from the grab point to the middle of the scroll thumb, so a thumb drag keeps that
	/// grab point under the pointer.
	/// </summary>
	internal float DragOffset;
	//widget state:
	public int ImageIndex;
	public FontFace.Alignment Alignment;
	public int SourceId;
	internal PictureState Picture = new PictureState();
	public bool ShowsShadow;
	//widget statics:
	private const int SegmentCount = 64;
	/// <summary>
	/// How many items a mobile drag or flick may scroll past either end before clamping.
	/// </summary>
	private const int OverscrollLimit = 100;
	/// <summary>
	/// Strength of the pull back into range after an overscroll, applied per unit of Clock.Delta.
	/// </summary>
	private const float SpringRate = 12f;
	/// <summary>
	/// Minimum time on Screen.Clock between two recorded pointer samples.
	/// </summary>
	private const double DragThreshold = 0.005;

	//widget content function:

	// draw
	private void DrawItems() 
	{
		int i, start, finish;
		float ty, line_height, xx, script_offset, script_limit;
		WindowInput.ItemMetrics font;
		// Both the padding and the bottom margin for the text come from these metrics.
		font = GetItemMetrics();

		if (Paging.ItemsPerPage <= 0) { Log.Warn (Id + ": NUM PER PAGE <= 0"); return; }

		// Width of the text column: the scroll bar's content width less the padding on both sides.
		xx = Paging.ScrollBar.ContentWidth - font.Padding * 2f;//multiplying by two for left and for right
		// Rows divide the height evenly, so ItemsPerPage 5 on a height of 100 gives 20 per row.
		line_height = Bounds.H / Paging.ItemsPerPage;
		if (line_height <= 0f) {return;}
		start = (int) Paging.ScrollPosition;
		// With ScrollPosition 2.5 and ItemsPerPage 5, start is 2 and finish is 8, one more row
		// than fits so the partly shown last row is drawn too.
		finish = (int) Paging.ScrollPosition + Paging.ItemsPerPage; finish++;//allows for partial lines at the bottom

		if (finish > Paging.ItemCount) {finish = Paging.ItemCount;}
		// A negative ScrollPosition (mobile overscroll) truncates toward zero and is then clamped,
		// so item 0 is still the first row drawn.
		if (start < 0) {start = 0;}

		// This check comes after finish has been clamped to ItemCount, so an empty list draws
		// nothing.
		if (Paging.ItemCount <= 0) { return; }//no lines is allowed

		//the displaying of lines of text:
		float progress = Paging.ScrollPosition - start;
		GetTextOrigin(out script_offset, out script_limit, font.Padding);
		if (Paging.HasScrollBar) { script_limit -= font.BottomMargin; }//adding margin at the bottom

		//buffer stuff
		bool use_buffer = Screen.Batch.SupportsClipping();
		Engine.Dimension savedClip = default(Engine.Dimension);
		if (use_buffer) 
		{
			savedClip.CopyFrom(ref ClipBounds);
			ClipBounds.X = Bounds.X + font.Padding;
			ClipBounds.W = Paging.ScrollBar.ContentWidth - font.Padding - font.Padding;
			SubmitDraw();
		}

		FontFace tmp_highlight = null;
		// Per-item colours are applied by tinting this image before each row, and the tint is
		// cleared after the loop.
		if (Paging.ItemColours != null) {tmp_highlight = GetImage();}

		for (i=start; i<finish; i++) 
		{
			// Row i is placed relative to the top: with start 2, progress 0.5 and row height 20,
			// item 4 sits 30 below Bounds.Y.
			ty = (i-start-progress) * line_height + Bounds.Y;

			if (Paging.ItemColours != null) { ApplyTint (tmp_highlight, Paging.ItemColours[i]); }
			// color special:

			LocalizedText text = null;
			// Text sources are tried in this order: text callback, string callback, Texts array,
			// Strings array, then the localised list for SourceId. The arrays are used only while
			// i is within their length.
			if (Paging.TextProvider != null) { text = Paging.TextProvider (i, this); }
			else if (Paging.StringProvider != null) { text = new LocalizedText(Paging.StringProvider (i, this)); }
			else if (Paging.Texts != null && i < Paging.Texts.Length) { text = Paging.Texts[i]; }
			else if (Paging.Strings != null && i < Paging.Strings.Length) { text = new LocalizedText(Paging.Strings[i]); }
			else if (Paging.UseSourceTexts && SourceId >= 0) { text = Tutorials.Localizer.GetListEntry(SourceId, i); }

			if (text != null) 
			{
				// trimming
				if (Paging.MaxLength > 0 && TextExtensions.TextLength(text) > Paging.MaxLength )
				{
					// Trimming keeps the first MaxLength characters. A MaxLength of 0 or less
					// turns trimming off.
					text = new LocalizedText(text.GetText().Substring(0, Paging.MaxLength));
				}

				Screen.DrawItemText (ImageIndex, Alignment, font.Padding, script_offset, ty, xx, line_height, null, text, Container.Collapsed, true, ShowsShadow);
			}
		}

		if (Paging.ItemColours != null) { ApplyTint (tmp_highlight, null); }
		// Puts back the clip saved before the loop and submits it again.
		if (use_buffer) { ClipBounds.CopyFrom(ref savedClip); SubmitDraw(); }
	}

	/// <summary>
	/// Handles pointer press and release. It hit-tests the list, sends scroll-bar clicks to thumb
	/// dragging or page jumps, starts mobile touch tracking, and picks the item under the pointer
	/// on release.
	/// </summary>
	private void HandleClick(sbyte button, bool pressed) {
		int i;
		float line_height = 0f;
		if (Screen == null) {Log.Missing(null); return;}

		//sanity
		bool inside = true;
		// The pointer counts as inside only within Bounds, edges included, and only when the row
		// height can be computed.
		if (Screen.Pointer.X < Bounds.X || Screen.Pointer.X > Bounds.X + Bounds.W || Screen.Pointer.Y < Bounds.Y || Screen.Pointer.Y > Bounds.Y + Bounds.H) {inside = false;}
		if (Paging.ItemsPerPage <= 0) {inside = false;}
		if (inside) { 
			line_height = Bounds.H / Paging.ItemsPerPage;
			if (line_height <= 0f) {inside = false;}
		}

		if (inside) { 
			if (Paging.HasScrollBar) {
				// Everything at or right of BarX is treated as the scroll bar.
				if (Screen.Pointer.X >= Paging.ScrollBar.BarX) {
					//the scroll bar
					if (button!=0 || !pressed) {TouchState = 0; if (Screen != null & pressed) { Screen.Notify(WindowInput.FeedbackKind.Scroll); } return;}
					if (Screen.Pointer.Y >= Paging.ScrollBar.ThumbTop && Screen.Pointer.Y <= Paging.ScrollBar.ThumbBottom) {
						float temp = GetScrollThumbTop();
						// DragOffset is the grab point minus the thumb's middle, so HandleDrag can
						// subtract it and keep the thumb from jumping to centre on the pointer.
						DragOffset = Screen.Pointer.Y - temp - Paging.ScrollBar.ThumbHeight / 2f;
						if (Platform2.IsMobileDetected()) {TouchState = 9;} else {TouchState = 1;}
						if (Screen != null & pressed) { Screen.Notify(WindowInput.FeedbackKind.Scroll); }
						return;
					} 
					// A click on the track above or below the thumb scrolls one page, and
					// ClampScroll keeps the position in range.
					if (Screen.Pointer.Y < Paging.ScrollBar.ThumbTop) {//above it
						Paging.ScrollPosition -= Paging.ItemsPerPage;
						ClampScroll();
					} else {//under it
						Paging.ScrollPosition += Paging.ItemsPerPage;
						ClampScroll();
					}
					if (Screen != null & pressed) { Screen.Notify(WindowInput.FeedbackKind.Scroll); }
					UpdateScrollBar();
					return;
				}
			}
		} else {//mouse is outside the text area
			// A release or non-primary press outside the list ends the touch. On mobile it first
			// records the last flick velocity, so a drag that leaves the list can still glide.
			if (button!=0 || !pressed) 	{//for mobile:
								if (Platform2.IsMobileDetected()) {TrackFlickVelocity();}
								TouchState = 0; return; }
		}//wouldn't want to end kinetic scroll, only grab hold during it.

		//mobile scroll:
		if (Platform2.IsMobileDetected()) {
			if (pressed) 
			{
				// A mobile press only marks the touch as started. HandleDrag then decides whether
				// it becomes a drag.
				if (TouchState == 0) {TouchState = 2;}
				return;
			} 
			// Releasing a mobile thumb drag or a list drag ends it without selecting anything. The
			// list drag also hands its velocity to ApplyInertia.
			if (TouchState == 9) {TouchState = 0; return; }
			if (TouchState >= 4) {TrackFlickVelocity(); TouchState = 0; return;}
		}

		if (!pressed) { 
			// An item is selected on release only for a mobile touch that never became a drag
			// (state 3 or less) or for a desktop click with no thumb drag going on.
			if (Platform2.IsMobileDetected() && TouchState <= 3 || !Platform2.IsMobileDetected() && TouchState == 0) //not mobile or off mouse, or on mouse.
			{
				if (line_height > 0f) {
					TouchState = 0;
					// ScrollPosition 2.5, pointer 45 below the top and row height 20 give 2.5 +
					// 2.25 = 4.75, which truncates to item 4, the same row DrawItems places there.
					i = (int) (Paging.ScrollPosition + (Screen.Pointer.Y - Bounds.Y) / line_height);
					if (i >= Paging.ItemCount) {return;}
					if (i < 0) {return;}
					int tmp = Paging.SelectedIndex;
					SelectIndex (i, 1, 1);

					if (Screen != null) 
					{
						// Select feedback is given only when the selection really changed.
						if (Paging.SelectedIndex != tmp) { Screen.Notify(WindowInput.FeedbackKind.Select); }
					}
					return;
				}
			}
		}
		// Any path that does not return earlier leaves the pointer idle.
		TouchState = 0;
	}

	/// <summary>
	/// Re-selects the current index in mode 2 and commits it. It always returns true, and feedback
	/// is given only after a successful commit that changed the index.
	/// </summary>
	private bool SelectAndConfirm(sbyte button) 
	{
		UpdateScrollBar();
		BeginSelection(1);
		int tmp = Paging.SelectedIndex;
		SelectIndex(Paging.SelectedIndex, 2, 2);
		if (!CommitSelection(1)) {return true;}
		if (Screen != null) {if (Paging.SelectedIndex != tmp) { Screen.Notify(WindowInput.FeedbackKind.Select); } }
		return true;
	}


	/// <summary>
	/// Runs while the pointer moves. It handles list items only, and returns true when this widget
	/// took the move.
	/// </summary>
	private bool HandleDrag() 
	{
		float pointerY = Screen.Pointer.Y;

		if (Kind != MenuItemKind.List) {return false;}
		// A desktop thumb drag with no scroll bar is cancelled.
		if (TouchState == 1 && !Paging.HasScrollBar) { TouchState = 0; return true;}
		if (Platform2.IsMobileDetected()) { 
			if (TouchState == 2) 
			{
				// The first move after a mobile press stores the anchor position, time and scroll
				// position, and sets the velocity to zero so TrackFlickVelocity starts fresh.
				Paging.DragStartY = pointerY; Paging.LastY = pointerY; Paging.PreviousY = pointerY;
				Paging.LastTime = Screen.Clock.Time; Paging.PreviousTime = Screen.Clock.Time;
				Paging.DragStartScroll = Paging.ScrollPosition; Paging.FlickVelocity = 0f;
				UpdateScrollBar(); TouchState = 3;
				return true;
			} 
			// The pointer must move more than 3 away from the anchor before a press becomes a
			// drag. This lets small jitters still count as a tap.
			if (TouchState == 3) { if (Interpolation.Abs(pointerY - Paging.DragStartY) > 3f) {TouchState = 4;} return true; }
			if (TouchState == 4) 
			{ 
				if (Bounds.H <= 0f) {return true;}
				// Pointer movement is converted to items. Dragging up 60 on a height of 300 with
				// 10 items per page scrolls forward 2 items.
				float moved = -(pointerY - Paging.DragStartY) / Bounds.H;
				moved *= Paging.ItemsPerPage;
				Paging.ScrollPosition = Paging.DragStartScroll + moved;

				// A drag may go up to OverscrollLimit items past either end. The upper clamp sits
				// one item below maxScroll.
				int maxScroll = Paging.ItemCount - Paging.ItemsPerPage + OverscrollLimit;
				if (Paging.ScrollPosition >= maxScroll) {Paging.ScrollPosition = maxScroll - 1; }
				if (Paging.ScrollPosition < -OverscrollLimit) {Paging.ScrollPosition = -OverscrollLimit;}
				UpdateScrollBar();

				// A new sample is taken only after DragThreshold has passed and the pointer has
				// moved, so the velocity later uses two samples that differ.
				if (Screen.Clock.Time - Paging.LastTime > DragThreshold)
				{
					if (pointerY != Paging.LastY)
					{
						Paging.PreviousY = Paging.LastY;
						Paging.LastY = pointerY;
						Paging.PreviousTime = Paging.LastTime;
						Paging.LastTime = Screen.Clock.Time;
					}
				}
				return true;
			}
		}

		if (TouchState == 0) {return false;}
		pointerY -= DragOffset;
		// Desktop, and mobile state 9, drag the thumb. The pointer minus DragOffset is mapped back
		// to a scroll position.
		Paging.ScrollPosition = ThumbToScroll (pointerY);
		UpdateScrollBar();
		return true;
	}

	/// <summary>
	/// Updates the sample pair one last time and adds the last speed to FlickVelocity, in pointer
	/// units per clock unit. It only runs during a mobile list drag.
	/// </summary>
	private void TrackFlickVelocity() {
		if (!Platform2.IsMobileDetected()) {return;}
		if (TouchState != 4) {return;}
		if (Screen.Clock.Time - Paging.LastTime > DragThreshold)
		{
			if (Screen.Pointer.Y != Paging.LastY)
			{
				Paging.PreviousY = Paging.LastY;
				Paging.LastY = Screen.Pointer.Y;
				Paging.PreviousTime = Paging.LastTime;
				Paging.LastTime = Screen.Clock.Time;
			}
		}

		float lst = Paging.LastY - Paging.PreviousY;
		float lsd = (float)(Paging.LastTime - Paging.PreviousTime);
		// A movement of 30 over 0.1 adds 300. If the time gap is zero or there was no movement,
		// the velocity is left as it is.
		if (lsd > 0f && lst != 0f) {Paging.FlickVelocity += lst / lsd;}
		return;
	}

	/// <summary>
	/// Meant to be called every frame on mobile. It keeps sampling during a drag, glides the list
	/// by FlickVelocity, and springs it back into range when the pointer is idle. It always returns
	/// false.
	/// </summary>
	private bool ApplyInertia() { 
		//special kinetic scroll apply: uses the recorded pointer samples
			if (!Platform2.IsMobileDetected()) {return false; }
			if (Bounds.H <= 0f) {return false;}
			if (TouchState == 4)
			{
				if (Screen.Clock.Time - Paging.LastTime > DragThreshold)
				{
					Paging.PreviousY = Paging.LastY;
					Paging.LastY = Screen.Pointer.Y;
					Paging.PreviousTime = Paging.LastTime;
					Paging.LastTime = Screen.Clock.Time;
				}
			}
			if (Paging.FlickVelocity != 0f) 
			{
				// The velocity is converted to items: 300 × Delta 0.016 × 10 per page ÷ height 300
				// gives 0.16 items. It is subtracted, so a pointer moving down scrolls toward the
				// top.
				float moved = Paging.FlickVelocity * Screen.Clock.Delta;
				moved *= Paging.ItemsPerPage;
				moved /= Bounds.H;
				moved *= 1f;//fiddle about with this to control speed of thumb
				Paging.ScrollPosition -= moved;
				int maxScroll = Paging.ItemCount - Paging.ItemsPerPage + OverscrollLimit;
				// Hitting the overscroll limit stops the glide at once.
				if (Paging.ScrollPosition > maxScroll) {Paging.ScrollPosition = maxScroll; Paging.FlickVelocity = 0f;}
				if (Paging.ScrollPosition < -OverscrollLimit) {Paging.ScrollPosition = -OverscrollLimit; Paging.FlickVelocity = 0f;}
				UpdateScrollBar();

				if (Paging.FlickVelocity > 0f) 
				{ 
					// Each frame the speed is multiplied by (1 − 2·Delta), about 0.968 at Delta
					// 0.016. The sign check stops it at zero instead of letting it reverse when
					// Delta is large.
					Paging.FlickVelocity -= Paging.FlickVelocity * 2f * Screen.Clock.Delta;//2x
					if (Paging.FlickVelocity <= 0f) { Paging.FlickVelocity = 0f; }
				} else {
					Paging.FlickVelocity -= Paging.FlickVelocity * 2f * Screen.Clock.Delta;//2x
					if (Paging.FlickVelocity >= 0f) { Paging.FlickVelocity = 0f; }
				}
			}

			if (TouchState == 0) {
				if (Paging.ScrollPosition < 0f)
				{
					// From -5 at Delta 0.016 the list moves by (5 + 1) × 12 × 0.016 = 1.152 to
					// -3.848. The +1 keeps the pull from fading out near the edge, and the clamp
					// stops exactly at 0.
					Paging.ScrollPosition += (-Paging.ScrollPosition + 1f) * SpringRate * Screen.Clock.Delta;
					if (Paging.ScrollPosition > 0f)
					{
						Paging.ScrollPosition = 0f;
					}
				}
				// The last valid top row. When the list is shorter than a page this is 0, so the
				// list springs back to the top.
				int lastTop = Paging.ItemCount - Paging.ItemsPerPage;
				if (lastTop < 0) {lastTop = 0;}
				if (Paging.ScrollPosition > lastTop)
				{
					Paging.ScrollPosition -= (Paging.ScrollPosition - lastTop + 1f) * SpringRate * Screen.Clock.Delta;
					if (Paging.ScrollPosition < lastTop)
					{
						Paging.ScrollPosition = lastTop;
					}
				}
			}
			return false;
		}

	/// <summary>
	/// Turns a command into a selection change and commits it. It returns false when a letter
	/// search finds nothing, is turned off, or the final commit fails.
	/// </summary>
	private bool HandleNavigationKey(InputCommand command) { //move widget "function":
		BeginSelection(1);
		int tmp = Paging.SelectedIndex;

		switch (command)
		{
			case InputCommand.Up:
				if (Paging.SelectedIndex > 0) { SelectIndex(Paging.SelectedIndex - 1, 1, 2); } break;
			case InputCommand.Down:
				if (Paging.SelectedIndex < Paging.ItemCount - 1) { SelectIndex(Paging.SelectedIndex + 1, 1, 2); } break;
			case InputCommand.PageUp:
				// Paging passes the current index plus or minus ItemsPerPage straight to
				// SelectIndex.
				if (Paging.SelectedIndex > 0) { SelectIndex(Paging.SelectedIndex - Paging.ItemsPerPage, 1, 2); } break;
			case InputCommand.PageDown:
				if (Paging.SelectedIndex < Paging.ItemCount - 1) { SelectIndex(Paging.SelectedIndex + Paging.ItemsPerPage, 1, 2); } break;
			case InputCommand.Confirm:
				SelectIndex(Paging.SelectedIndex, 2, 0); break;
			default://letter
				if (!Paging.NoLetterSearch)
				{
					// Letter search compares the command, as a character code, with the uppercased
					// first letter of each label. It looks at the items after the selection first.
					int selected = GetSelectedIndex();//start at the selected item
					int found = -1;
					for (int i = selected + 1; i < Paging.ItemCount; i++)
					{
						string label = GetItemString(i);
						if (StringUtil.HasContent(label) && label.ToUpper()[0] == (char)(int)command) 
						{ found = i; i = Paging.ItemCount; }
					}
					// When the forward pass leaves found below 1, a second pass searches from the
					// top up to the selection, so the search wraps around.
					if (found < 1) 
					{// if we found nothing we start at the top
						for (int i = 0; i < selected; i++)
						{
							string label = GetItemString(i);
							if (StringUtil.HasContent(label) && label.ToUpper()[0] == (char)(int)command)
							{ found = i; i = selected;//equivalent to break
							}
						}
					}
					if (found >= 0) { SelectIndex(found, 1, 0); 
						// Here a match whose commit fails still returns true, while the shared
						// commit below returns false.
						if (!CommitSelection(1)) { return true; }
						ScrollToSelection();
					} else {return false;}
				} else {return false;}
				break;
		}

		if (!CommitSelection(1)) {return false;}
		if (Screen != null) {if (Paging.SelectedIndex != tmp) { Screen.Notify(WindowInput.FeedbackKind.Select); } }
		return true;
	}

	/// <summary>
	/// Moves the list by delta items, with a positive delta scrolling toward the top. Feedback only
	/// sounds when the whole-item part changes: 3.8 to 3.3 is silent, 3.8 to 2.8 is not.
	/// </summary>
	private bool ScrollByDelta(float delta) {
		int before = (int) Paging.ScrollPosition;
		Paging.ScrollPosition -= delta;
		ClampScroll();
		if ((int) Paging.ScrollPosition != before) {Screen.Notify(WindowInput.FeedbackKind.Scroll);}
		UpdateScrollBar();
		return true;
	}

	/// <summary>
	/// Maps key codes to navigation commands and acts on presses only. Every listed code returns
	/// true, even on release, so the release is consumed as well.
	/// </summary>
	private bool HandleNavigation(WindowInput.InputEvent w) {
		switch (w.Code) {
			case WindowInput.InputCode.Down:
				//downarrow
				if (w.Pressed) {HandleNavigationKey(InputCommand.Down);}
				return true;
			case WindowInput.InputCode.Up:
			case WindowInput.InputCode.PadUp:
				//uparrow
				if (w.Pressed) {HandleNavigationKey(InputCommand.Up);}
				return true;
			case WindowInput.InputCode.LineUp:
			case WindowInput.InputCode.LineDown:
			case WindowInput.InputCode.PageUp:
			case WindowInput.InputCode.PageDown:
				if (w.Pressed) {
					if (w.Code == WindowInput.InputCode.LineUp) {HandleNavigationKey(InputCommand.Up);}
					if (w.Code == WindowInput.InputCode.LineDown) {HandleNavigationKey(InputCommand.Down);}
					if (w.Code == WindowInput.InputCode.PageUp) {HandleNavigationKey(InputCommand.PageUp);}
					if (w.Code == WindowInput.InputCode.PageDown) {HandleNavigationKey(InputCommand.PageDown);}
				}
				return true;
		}
		return false;
	}

	/// <summary>
	/// An axis value must go past ±0.5 to move the selection. Below -0.5 it moves up, above 0.5 it
	/// moves down, and AcceptAxisRepeat limits how often a held axis repeats.
	/// </summary>
	private bool HandleAxis(float x) {
		if (x==0) {return false;}
		if (x < -0.5f) {
			if (AcceptAxisRepeat(true)) {HandleNavigationKey(InputCommand.Up); }
			return true;
		}
		if (x > 0.5f) {
			if (AcceptAxisRepeat(true)) {HandleNavigationKey(InputCommand.Down); }
			return true;
		}
		return false;
	}

	private void ResetPress() {TouchState = 0;}

	/// <summary>
	/// Drops the item source and the per-item colour list. DrawItems then stops tinting rows.
	/// </summary>
	private void ClearItems() {//wipes everything
		Paging.Source = null;
		if (Paging.ItemColours != null)
		{
			Paging.ItemColours.Clear();
			Paging.ItemColours = null;
		}
	}

	private void ResetPicture() {
		Picture = new PictureState();
	}

	//bitmaps --------------------------------------------------------
	public void SetTexture(ManagedTexture texture, sbyte blend) 
	{ 
		// A null texture clears the whole picture. A texture that is not loaded only gives a
		// warning and is still stored.
		if (texture == null) {Log.Warn ("No texture"); ResetPicture(); return;}
		if (!texture.HasTexture()) {Log.Warn("Warning: texture is not loaded");}

		// The mode stores 4 + blend, and DrawPicture reads Mode − 4 back as the blend mode.
		Picture.Mode = (sbyte) (4 + blend);
		Picture.Texture = texture;
		Picture.Sheet = null;//no normal picture
		Picture.UseTexCoords = false;
	}

	private void SetPictureIndex(sbyte i) {
		// Modes below 3 are refused with a warning. Otherwise 4 + i is stored, which DrawPicture
		// reads back as blend mode i.
		if (Picture.Mode < 3) { Log.Warn("No picture attached."); return; }
		Picture.Mode = (sbyte) (4 + i); 
	}

	public void SetTexCoords([ParamTag] ref Engine.TexCoords tcs) {
		// Texture coordinates are accepted only while a loaded texture is attached. SetTexture and
		// SetPicture turn them off again.
		if (Picture.Texture == null || !Picture.Texture.HasTexture()) {Log.Warn("Texture Not Ok"); return;}
		Picture.UseTexCoords = true;
		Picture.TexCoords.CopyFrom(ref tcs);
	}

	//pictures --------------------------------------------------------
	public bool SetPicture(PictureSheet sheet, bool animate, float speed = 1f) { 
		if (sheet == null) {Log.Warn("No picture"); ResetPicture(); return false;}
		// Mode 2 marks a picture sheet. The sheet and the texture replace each other.
		Picture.Mode = 2;//picture
		Picture.Sheet = sheet;
		Picture.Animate = animate;
		Picture.Speed = speed;
		Picture.Texture = null;//no texture
		Picture.UseTexCoords = false;
		return true;
	}

	public void SetPictureInsets(float left, float top, float right, float bottom) {
		// Insets[0] is the flag that turns insets on. Left and right are percentages of the width
		// and top and bottom of the height, turned into distances now: 10 on a width of 200 gives
		// 20. Later size changes do not update them.
		Picture.Insets[0] = 1f;
		Picture.Insets[1] = Bounds.W * left / 100f;
		Picture.Insets[2] = Bounds.H * top / 100f;
		Picture.Insets[3] = Bounds.W * right / 100f;
		Picture.Insets[4] = Bounds.H * bottom / 100f;
	}

	public void SetPictureInsetsPair(float horizontal, float vertical) { SetPictureInsets(horizontal, vertical, horizontal, vertical); }
	public void SetPictureInset(float inset) { SetPictureInsets(inset, inset, inset, inset); }

	public void ClearPicture() {ResetPicture ();}

	//draw ------------------------------------------------------------
	private bool HasTexture() {
		// True for any attached sheet or texture, since ResetPicture sets the mode back to 0.
		return Picture.Mode > 0;
	}

	/// <summary>
	/// Advances the sheet's animation by Speed and reports whether it did. This needs an attached,
	/// animated sheet.
	/// </summary>
	private bool DrawPictureIfTinted() {
		if (Picture.Mode == 0) {return false;}
		if (Picture.Sheet == null) {return false;}
		if (!Picture.Animate) {return false;}
		Picture.Sheet.UpdateAnimation (Picture.Speed);
		return true;
	}

	private bool DrawPicture() 
	{
			if (Picture.Mode == 0) {return false;}


			// A sheet takes priority over a texture. The batch is switched to direct drawing and
			// then set back to deferred if it was deferred before.
			if (Picture.Sheet != null) 
			{
				bool wasDeferred = Screen.Batch.IsDeferred();
				Screen.Batch.SetDirect(true);
				// With insets on, the draw area shrinks by the stored distances: Bounds
				// 0,0,200,100 with 20 and 10 on every side becomes 20,10,160,80.
				if (Picture.Insets[0] != 0f) 
				{
					Picture.Sheet.SetDrawAreaRect(Bounds.X + Picture.Insets[1], Bounds.Y + Picture.Insets[2], Bounds.W - Picture.Insets[1] - Picture.Insets[3], Bounds.H - Picture.Insets[2] - Picture.Insets[4]);
				} else {
					Picture.Sheet.SetDrawArea(ref Bounds);
				}
				if (HasTint) { Picture.Sheet.DrawAllScaled(Tint.A); }
				else {Picture.Sheet.DrawAll();}
				Screen.Batch.SetDirect(false);
				if (wasDeferred) {Screen.Batch.Restart(false); }
				return true;
			}
			if (Picture.Texture == null) {return false;}//no texture or picture

			bool wasBatching = Screen.Batch.IsDeferred();
			Screen.Batch.SetDirect (true);
			// Modes above 3 set blend mode Mode − 4. Modes 3 and below use the default blend.
			if (Picture.Mode >= 3) 
			{ 
				if (Picture.Mode > 3) { Screen.Batch.SetBlendMode((ContentLoader.BlendMode)(Picture.Mode - 4)); } 
				else { Screen.Batch.UseDefaultBlend(); }
			} else { Screen.Batch.UseDefaultBlend(); }
			// Without a tint the texture is reset to opaque white, so a tint left from an earlier
			// draw is cleared.
			if (HasTint) {Picture.Texture.SetTint(ref Tint);} else {Picture.Texture.SetTintRgba(1f, 1f, 1f, 1f);}
			if (Picture.Insets[0] != 0f) {
				Picture.Texture.SetBounds(Bounds.X + Picture.Insets[1], Bounds.Y + Picture.Insets[2], Bounds.W - Picture.Insets[1] - Picture.Insets[3], Bounds.H - Picture.Insets[2] - Picture.Insets[4]);
			} else {
				Picture.Texture.SetBounds(ref Bounds);
			}
			// The texture is drawn in its own batch between Restart and Finish, then the earlier
			// deferred state is brought back.
			Screen.Batch.Restart(false);
			if (Picture.UseTexCoords) {Picture.Texture.DrawUvNoTint(ref Picture.TexCoords, true);} else {Picture.Texture.Draw();}
			Screen.Batch.Finish();
			Screen.Batch.SetDirect(false);
			if (wasBatching) {Screen.Batch.Restart(false); }
			return true ;
	}

	public bool IsReady() 
	{
		// Always reports ready.
		return true;
	}

	//drawn circle stuff

	public void ClearRings () {
		// Dropping the meshes makes the next RebuildMeshes create new ones.
		ringState.ProgressMesh = null;
		ringState.InnerMesh = null;
		ringState.OuterMesh = null;
	}

	/// <summary>
	/// Only sets the values and colours. The meshes change on the next RebuildMeshes.
	/// </summary>
	public void ResetRingDefaults() {//default
		ringState.Maximum = 1.0f;
		ringState.Value = 0.5f;
		ringState.ProgressColour = Screen.Style.ProgressColour;
		ringState.InnerColour = Screen.Style.InnerColour;
		ringState.OuterColour = Screen.Style.OuterColour;
	}

	public void SetRingColours(Engine.ColourRGBA? progress, Engine.ColourRGBA? inner, Engine.ColourRGBA? outer) {
		// Null leaves a colour as it is. The meshes are rebuilt either way.
		if (progress != null) {ringState.ProgressColour = (Engine.ColourRGBA) progress;}
		if (inner != null) {ringState.InnerColour = (Engine.ColourRGBA) inner;}
		if (outer != null) {ringState.OuterColour = (Engine.ColourRGBA) outer;}
		RebuildMeshes();
	}

	public void SetRingRange(float value, float maximum) {
		// Out-of-range input (value above maximum, maximum 0 or less, negative value) is ignored
		// with no message.
		if (maximum < value) {return;}
		if (maximum <= 0f) {return;}
		if (value < 0f) {return;}
		ringState.Value = value;
		ringState.Maximum = maximum;
		RebuildMeshes();
	}

	/// <summary>
	/// Builds three triangle fans around the centre of Bounds: pass 0 the outer ring, pass 1 the
	/// progress arc, pass 2 the inner ring. Each fan has SegmentCount triangles. Triangles are only
	/// written for rings the style shows.
	/// </summary>
	public void RebuildMeshes() {
		if (ringState.ProgressMesh == null) {ringState.ProgressMesh = new TriangleBuffer (Graphics, TriangleBuffer.VertexKind.PositionColor, SegmentCount, null);}
		if (ringState.InnerMesh == null) {ringState.InnerMesh = new TriangleBuffer (Graphics, TriangleBuffer.VertexKind.PositionColor, SegmentCount, null);}
		if (ringState.OuterMesh == null) {ringState.OuterMesh = new TriangleBuffer (Graphics, TriangleBuffer.VertexKind.PositionColor, SegmentCount, null);}
		WindowInput.ItemMetrics font;
		font = GetItemMetrics();
		if (font == null) {return;}

		for (int i = 0; i < 3; i++) {
			float a = 1f;
			float b = 1f;
			// The radii are half the width and height, less RingInset. Passes 1 and 2 also
			// subtract RingWidth, so the progress arc and inner ring share a radius. Each radius
			// is at least 1.
			a = (float) Bounds.W / 2f;
			b = (float) Bounds.H / 2f;
			if (font.RingInset > 0f) {
				a -= (float) Bounds.W * font.RingInset;
				b -= (float) Bounds.H * font.RingInset;
			}
			if (font.RingWidth > 0f && i > 0) {
				a -= (float) Bounds.W * font.RingWidth;
				b -= (float) Bounds.H * font.RingWidth;
			}
			if (a < 1f) {a = 1f;}
			if (b < 1f) {b = 1f;}
			for (int j = 0; j < SegmentCount; j++) {
				float arc;
				if (i == 0) {
					arc = 1f;//outer circle full
				} else if (i == 1)  {
					if (ringState.Maximum > 0) {
						// The arc is the filled fraction. With value 0.5 and maximum 1, the 64
						// triangles cover half a turn.
						arc = ringState.Value / ringState.Maximum;
					} else {
						arc = 0f;
					}
				} else {
					arc = 1f;//inner circle full
				}
				float dk = 0.25f;
				// A quarter-turn offset, together with sin and cos of the negated angle, puts the
				// first vertex level with the centre on its left side.
				float d1 = Microsoft.Xna.Framework.MathHelper.TwoPi * arc * j / SegmentCount + Microsoft.Xna.Framework.MathHelper.TwoPi * dk;
				float d2 = Microsoft.Xna.Framework.MathHelper.TwoPi * arc * (j+1) / SegmentCount + Microsoft.Xna.Framework.MathHelper.TwoPi * dk;
				float sx2, sy2, sx1, sy1;
				sx2 = (float) Math.Sin(-d2) * a;
				sy2 = (float) Math.Cos(-d2) * b;
				sx1 = (float) Math.Sin(-d1) * a;
				sy1 = (float) Math.Cos(-d1) * b;
					float ax, av, bx, bv, mxx, myy;
					float mx = Bounds.X + Bounds.W / 2f;
					float my = Bounds.Y + Bounds.H / 2f;
				ax = mx + sx1;
				av = my + sy1;
				bx = mx + sx2;
				bv = my + sy2;
				mxx = mx;
				myy = my;
				float xcol = 1f;
				// A tint only scales the ring alpha, not its colour.
				if (HasTint) {xcol = Tint.A;}
				Engine.ColourRGBA ringColour;
				if (i == 0) {
					if (Screen.Style.ShowOuterRing) {
						ringState.OuterMesh.SetTriangleFromCoords(j, ax, av, 0f, bx, bv, 0f, mxx, myy, 0f);
						ringColour = new Engine.ColourRGBA(
							ringState.OuterColour.R, ringState.OuterColour.G, ringState.OuterColour.B, ringState.OuterColour.A * xcol);
						ringState.OuterMesh.SetTriangleColor(j, ref ringColour);
					}
				} else if (i == 1) {
					if (Screen.Style.ShowProgressRing) {
						ringState.ProgressMesh.SetTriangleFromCoords(j, ax, av, 0f, bx, bv, 0f, mxx, myy, 0f);
						ringColour = new Engine.ColourRGBA(
							ringState.ProgressColour.R, ringState.ProgressColour.G, ringState.ProgressColour.B, ringState.ProgressColour.A * xcol);
						ringState.ProgressMesh.SetTriangleColor(j, ref ringColour);
					}
				} else {
					if (Screen.Style.ShowInnerRing) {
						ringState.InnerMesh.SetTriangleFromCoords(j, ax, av, 0f, bx, bv, 0f, mxx, myy, 0f);
						ringColour = new Engine.ColourRGBA(
							ringState.InnerColour.R, ringState.InnerColour.G, ringState.InnerColour.B, ringState.InnerColour.A * xcol);
						ringState.InnerMesh.SetTriangleColor(j, ref ringColour);
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws the meshes made by RebuildMeshes in the order outer, inner, progress, so the progress
	/// arc paints over the inner ring.
	/// </summary>
	public void Draw(Renderer.ItemState state) 
	{
		// A ring texture id is only logged as unsupported, and the meshes are drawn anyway.
		if (Screen.Style.RingTextureId >= 0) {Log.Unsupported((Log.LogCategory)null);}

		
		if (Screen.Style.ShowOuterRing) {
			ringState.OuterMesh.Draw(); }
		if (Screen.Style.ShowInnerRing) { 
			ringState.InnerMesh.Draw(); }
		if (Screen.Style.ShowProgressRing) { 
			ringState.ProgressMesh.Draw(); }
	}

	//individual stuff

	public void ResizeToContent() {
		if (Screen == null || Container == null) {Log.Missing(null); return;}
		WindowInput.ItemMetrics metrics = Screen.CurrentMetrics ();
		if (metrics == null) {Log.Failed((Log.LogCategory)null); return;}
		// The height becomes one line of the current metrics, scaled by the container's vertical
		// scale.
		SetHeight(metrics.LineHeight * Container.ScaleY());
	}

	public void ResizeAndReposition() {
		if (Screen == null || Container == null) {Log.Missing(null); return;}
		if (Screen.CurrentMetrics() == null) {Log.Failed((Log.LogCategory)null); return;}
		// The bottom is saved before resizing and put back afterwards, so the item grows or
		// shrinks upward.
		float y = GetBottom();
		ResizeToContent();//adjust height
		SetBottom (y);
	}

	public void ResizeKeepingCenter(float height) {
		// Resizes around the current vertical centre: a centre at 50 with new height 20 gives a
		// top of 40.
		float c = GetCentreY();
		SetHeight(height);//adjust height
		float temp = c - GetHeight() / 2f;
		MoveTop(temp);
	}

	public void AlignToParentLeft() {
		if (Container == null) {Log.Missing(null); return;}
		// Centres the item a quarter of the way across the container. The three-quarters version
		// below works the same way.
		CentreHorizontally(Container.Bounds.Left + Container.Bounds.W * ((float) 0.25));
	}

	public void AlignToParentCenter() {
		if (Container == null) {Log.Missing(null); return;}
		CentreHorizontally(Container.Bounds.CentreX);
	}

	public void AlignToParentThreeQuarters() {
		if (Container == null) {Log.Missing(null); return;}
		CentreHorizontally(Container.Bounds.Left + Container.Bounds.W * ((float) 0.75));
	}

	public void AlignToParentRight(float margin) {
		if (Container == null) {Log.Missing(null); return;}
		// Uses the container's width, not its left position, so the result is in the container's
		// own coordinates.
		SetRight(Container.Bounds.W - margin);
	}

	public void AlignToParentBottom(float margin) {
		if (Container == null) {Log.Missing(null); return;}
		// The visible title bar height is also taken off the container height.
		SetBottom(Container.Bounds.H - Container.GetVisibleTitleBarHeight() - margin);
	}

	public void StretchToParentRight(float margin) {
		if (Container == null) {Log.Missing(null); return;}
		SetRightEdge(Container.Bounds.W - margin);
	}
	public void StretchToParentBottom(float margin) {
		if (Container == null) {Log.Missing(null); return;}
		SetBottomEdge(Container.Bounds.H - Container.GetVisibleTitleBarHeight() - margin);
	}
	public void SetTopKeepingBottom(float top) {
		// Each setter edits a copy of the bounds and applies it back with ApplyBounds.
		Engine.Dimension ww = GetBoundsCopy();
		float a = ww.Bottom;
		ww.Y = top;
		// Moves the top while keeping the bottom: bottom 100, new top 30 gives height 70.
		ww.H = a - ww.Y;
		ApplyBounds(ref ww);
	}
	public void SetBottomEdge(float bottom) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.H = bottom - ww.Y;
		ApplyBounds(ref ww);
	}
	public void SetRightEdge(float right) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.W = right - ww.X;
		ApplyBounds(ref ww);
	}
	public void SetLeft(float left) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.X = left;
		ApplyBounds(ref ww);
	}
	public void SetRight(float right) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.X = right - ww.W;
		ApplyBounds(ref ww);
	}
	public void CentreHorizontally(float centre) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.X = centre - ww.W / 2f;
		ApplyBounds(ref ww);
	}
	public void SetTop(float top) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.Y = top;
		ApplyBounds(ref ww);
	}
	public void SetBottom(float bottom) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.Y = bottom - ww.H;
		ApplyBounds(ref ww);
	}
	public void CentreVertically(float centre) {
		Engine.Dimension ww = GetBoundsCopy();
		ww.Y = centre - ww.H / 2f;
		ApplyBounds(ref ww);
	}
	public void AlignRightTo(MenuItem vc, float gap) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		// Places this item to the left of vc, gap before vc's X.
		SetRight(vc.GetX() - gap);
	}
	public void AlignLeftTo(MenuItem vc, float gap) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		SetLeft(vc.GetRight() + gap);
	}
	public void AlignTopTo(MenuItem vc, float gap) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		// Places this item below vc with the given gap.
		SetTop(vc.GetBottom() + gap);
	}
	public void AlignRightToContainer(float gap) {
		SetRight(Container.GetBoundsCopy().Right - gap);
	}
	public void AlignLeftEdgeTo(MenuItem vc, float nn = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		SetLeft(vc.GetBoundsCopy().Left + nn);
	}
	public void AlignRightEdgeTo(MenuItem vc, float nn = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		SetRight(vc.GetBoundsCopy().Right + nn);
	}
	public void AlignTopEdgeTo(MenuItem vc, float mm = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		SetTop(vc.GetBoundsCopy().Y + mm);
	}
	public void AlignBottomEdgeTo(MenuItem vc, float kk = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		SetBottom(vc.GetBoundsCopy().Bottom + kk);
	}
	public void AlignMiddleYTo(MenuItem vc, float jj = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		CentreVertically(vc.GetBoundsCopy().CentreY + jj);
	}
	public void AlignBaselineTo(MenuItem vc, float ii = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		SetY (vc.GetY() + ii);
	}
	public void AlignCornerTo(MenuItem vc, float ii = 0f, float hh = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		SetX (vc.GetX() + ii);
		SetY (vc.GetY() + hh);
	}
	public void AlignOppositeCorner(MenuItem vc, float ji = 0f, float ghj = 0f) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		// Copies vc's top and height, each with an offset.
		MoveTop(vc.GetTop() + ji);
		SetHeight(vc.GetHeight() + ghj);
	}
	public void SetWidthToLeftOf(MenuItem vc, float gg) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		// Sets this item's right edge to vc's right edge minus gg. The left edge stays where it
		// is.
		SetRightEdge(vc.GetBoundsCopy().Right - gg);
	}
	public void SetWidthToRightOf(MenuItem vc, float gg) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return;}
		// Sets this item's right edge to vc's X plus gg.
		SetRightEdge(vc.GetBoundsCopy().X + gg);
	}
	public float GapBetween(MenuItem vc) {
		if (vc == null) {Log.NullArgument((Log.LogCategory)null); return 0f;}
		// Returns the vertical gap either way: vc's bottom at 40 and this top at 50 give 10. If
		// the two overlap vertically it warns and returns 0.
		if (vc.GetBottom() <= GetTop()) { return GetTop() - vc.GetBottom(); }
		if (GetBottom() <= vc.GetTop()) { return vc.GetTop() - GetBottom(); }
		Log.Warn ("Buttons overlap (" + Id + ", " + vc.Id + ").");
		return 0f;//returns 0 if they overlap
	}
}
}
