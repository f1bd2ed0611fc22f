/*
 * Lets the player pick one of 222 countries from CountryFlags and draws each visible row's flag
 * beside the list. OnShow fills the list, preselects the local country and sets the note line.
 * OnControlChanged forwards confirmations to ConfirmSelection, which stores the country code and
 * then either calls the registered handler or input.A(). OnInput draws the flags for the visible
 * rows on Message.Yc.
 */
using App.CameraWindows;
using App.Options;
using App.Pictures;
using Common;
using Engine;
using Tutorials;

namespace App.Menus
{
	public class CountrySelectPanel : ListPanelBase
	{
		/// <summary>
		/// Indexed by the value of BPw.A cast to int, so that value must be 0 to 4; flagHeights is
		/// indexed the same way.
		/// </summary>
		private readonly float[] flagWidths = new float[]
		{
			20f,
			70f,
			40f,
			45f,
			30f
		};

		private readonly float[] flagHeights = new float[]
		{
			20f,
			35f,
			40f,
			22f,
			30f
		};

		private CountryFlags flags;

		private string note;

		private bool keepLoaded;

		private CountrySelectPanel.CountrySelectedHandler selectedHandler;

		private Dimension[] originalRects;

		/// <summary>
		/// Stays empty until ConfirmSelection stores the chosen entry's Code.
		/// </summary>
		public string SelectedCountryCode = "";

		public CountrySelectPanel(WindowInput input, Context context, CountryFlags countryFlags, string noteText, bool keepFlagsLoaded) : base(input, context)
		{
			flags = countryFlags;
			note = noteText;
			keepLoaded = keepFlagsLoaded;
		}

		public void SetSelectedHandler(CountrySelectPanel.CountrySelectedHandler handler)
		{
			selectedHandler = handler;
		}

		public override void OnShow(object data)
		{
			if (BPZ == null)
			{
				Log.b((Log.LogCategory)null);
				return;
			}
			// 222 matches the range GetCountryLabel and OnInput accept.
			BPZ.A(222, -1, new WindowInput.bno(this.GetCountryLabel));
			int num = flags.FindLocalCountryIndex();
			if (num >= 0)
			{
				BPZ.A(num, 0, 0);
				BPZ.bF();
			}
			// The rectangles of four controls are captured once, on the first show.
			if (originalRects == null)
			{
				originalRects = new Dimension[4];
				if (BPY != null)
				{
					originalRects[0] = BPY.s();
				}
				if (BPZ != null)
				{
					originalRects[1] = BPZ.s();
				}
				if (BPz != null)
				{
					originalRects[2] = BPz.s();
				}
				if (BPy != null)
				{
					originalRects[3] = BPy.s();
				}
			}
			flags.TryLoad();
			if (BPz != null)
			{
				// A null note uses the localized default text; a note that StringUtil.A matches
				// with "" gets ae(); any other note is shown as given.
				if (note == null)
				{
					BPz.A(Localizer.B("Country_Note", "Your country is used for the game's online features.", false)?.GetText());
					BPz.L();
					return;
				}
				if (StringUtil.A(note, ""))
				{
					BPz.ae();
					return;
				}
				BPz.A(note);
				BPz.L();
			}
		}

		public override void OnTick()
		{
		}

		private string GetCountryLabel(int index, MenuItem item)
		{
			if (index < 0 || index >= 222)
			{
				return "";
			}
			return flags.countries[index].Name;
		}

		public override bool OnControlChanged(MenuItem item, MenuItem.ChangeRecord change)
		{
			// List changes confirm only when BeI is 1, a change from BPy always confirms, and
			// anything else returns false as unhandled.
			if (change.Bed == BPZ)
			{
				if (change != null && change.BeI == 1)
				{
					this.ConfirmSelection(Yd, this);
				}
			}
			else
			{
				if (change.Bed != BPy)
				{
					return false;
				}
				this.ConfirmSelection(Yd, this);
			}
			return true;
		}

		private void ConfirmSelection(Desktop input, CountrySelectPanel panel)
		{
			Log.B(input != null, "No mwin");
			Log.B(panel != null, "No controller");
			if (panel.BPZ == null)
			{
				Log.c((Log.LogCategory)null);
				return;
			}
			int num = panel.BPZ.bA();
			// A negative index means nothing is selected, so the user is prompted and nothing is
			// stored.
			if (num < 0)
			{
				input.A((LocalizedText)null, Localizer.B("Country_PleaseSelectACountryFirst", "Please select a country first", false));
				return;
			}
			SelectedCountryCode = flags.countries[num].Code;
			if (!keepLoaded)
			{
				flags.Unload();
			}
			// When a handler is set it receives the code, and input.A() is skipped.
			if (selectedHandler != null)
			{
				selectedHandler(SelectedCountryCode);
				return;
			}
			input.A();
		}

		public override void OnInput(Message message)
		{
			if (message != Message.Yc)
			{
				return;
			}
			if (BPZ == null)
			{
				return;
			}
			int first;
			int last;
			if (!BPZ.A(out first, out last))
			{
				return;
			}
			bool wasActive = BPw.Qb.g(true);
			BPw.Qb.k();
			float flagWidth = flagWidths[(int)BPw.A(GameContext.Layout.Unset)];
			float flagHeight = flagHeights[(int)BPw.A(GameContext.Layout.Unset)];
			// BPZ is briefly widened to the left by 1.5 flag widths, keeping its right edge, and
			// aw() is tested on that area before the rectangle is restored. Example: a flag width
			// of 40 gives a margin of 60.
			float margin = flagWidth * 1.5f;
			Dimension dimension = BPZ.s();
			dimension.X -= margin;
			dimension.W += margin;
			BPZ.a(ref dimension);
			bool drawFlags = false;
			if (BPZ.aw())
			{
				drawFlags = true;
			}
			dimension.X += margin;
			dimension.W -= margin;
			BPZ.a(ref dimension);
			if (drawFlags)
			{
				// Flag height is capped at the first visible row's height; with no row rectangle,
				// no flags are drawn.
				Dimension? rowRect = BPZ.F(first);
				if (rowRect.HasValue)
				{
					if (rowRect.Value.H < flagHeight)
					{
						flagHeight = rowRect.Value.H;
					}
				}
				else
				{
					drawFlags = false;
				}
			}
			if (drawFlags)
			{
				BPw.Qb.d(false);
				for (int i = first; i <= last; i++)
				{
					if (i >= 0 && i < 222)
					{
						Dimension? rowRect = BPZ.F(i);
						if (rowRect.HasValue)
						{
							Dimension flagRect;
							// Flags sit 1 to the left of the row, centred vertically on bax.
							// Example: row X 200 with flag width 40 gives flag X 159.
							flagRect.X = rowRect.Value.X - flagWidth - 1f;
							flagRect.Y = rowRect.Value.bax - flagHeight / 2f;
							flagRect.W = flagWidth;
							flagRect.H = flagHeight;
							flags.DrawFlag(i, ref flagRect);
						}
					}
				}
				BPw.Qb.o();
				BPZ.ax();
			}
			BPw.Qb.L();
			// The state returned by g(true) at the start decides whether aK() is called at the
			// end.
			if (wasActive)
			{
				BPw.Qb.aK();
			}
		}

		public delegate void CountrySelectedHandler(string code);
	}
}
