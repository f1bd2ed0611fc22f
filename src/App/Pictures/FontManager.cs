/*
 * Keeps a registry of fonts: one standard slot, addressed as -1, and a list of named entries
 * addressed by position. Registration records an id, either an asset source or a flag to reuse the
 * game's main font, and named size-and-colour styles. Loading is a separate step: LoadAllFonts
 * creates graphics for each registered entry. Lookups return graphics only for loaded entries,
 * giving the game's main font for flagged ones. Unloading a named font removes it from the list,
 * so later indices shift down by one.
 */
using Common;
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace App.Pictures
{
	public class FontManager
	{
		/// <summary>
		/// One font slot. An empty FontId marks a list slot that RegisterFont may reuse. IsLoaded
		/// is set only by a successful LoadFontEntry.
		/// </summary>
		internal class FontEntry
		{
			public List<FontStyle> Styles;
			public FontFace.FontSource Asset;
			public FontFace Graphics;
			public bool UsesMainFont;
			public bool IsLoaded;
			public string FontId;
			public FontEntry()
			{
				this.Styles = new List<FontStyle>();
				this.Asset = new FontFace.FontSource("");
			}

			public void Reset()
			{
				if (this.Graphics != null)
				{
					this.Graphics.Unload();
					this.Graphics = null;
				}
				this.FontId = null;
				this.Asset = new FontFace.FontSource("");
				this.IsLoaded = false;
				this.Styles.Clear();
			}
		}

		/// <summary>
		/// A named size and colour. FindFontStyle matches it by exact name.
		/// </summary>
		public struct FontStyle
		{
			public string StyleName;

			public Vector2 Size;

			public ColourRGBA Colour;
		}

		private GameContext game;

		private WindowInput input;

		/// <summary>
		/// Result of the last LoadAllFonts, cleared by UnloadGraphics and ReleaseFonts.
		/// </summary>
		private bool fontsLoaded;

		private List<FontManager.FontEntry> fonts;

		/// <summary>
		/// The -1 slot. It is kept outside the list, so GetFontCount never counts it.
		/// </summary>
		private FontManager.FontEntry standardFont;

		public int GetFontCount()
		{
			return this.fonts.Count;
		}

		public FontManager(GameContext game, WindowInput input)
		{
			this.game = game;
			this.input = input;
			this.fonts = new List<FontManager.FontEntry>();
			this.standardFont = new FontManager.FontEntry();
		}

		/// <summary>
		/// Exactly one of source and useMainFont must be given. A null id targets the standard slot
		/// and returns 1 on success. A non-null id is rejected if already present. Otherwise the
		/// first slot with an empty id is reused, or a new one is appended, and its index is
		/// returned. For example, with ids "a", "" and "c", registering "b" takes index 1. Failures
		/// log and return -2.
		/// </summary>
		public int RegisterFont(string id, FontFace.FontSource source, bool useMainFont)
		{
			if (id != null && id.Length == 0)
			{
				Log.Error("Empty id");
				return -2;
			}
			if (useMainFont && source != null)
			{
				Log.Failure(null);
				return -2;
			}
			if (!useMainFont && source == null)
			{
				Log.Failure(null);
				return -2;
			}
			int num = -1;
			if (id != null)
			{
				for (int i = 0; i < this.GetFontCount(); i++)
				{
					if (id.Equals(this.fonts[i].FontId))
					{
						Log.Error("Font already created: " + id);
						return -2;
					}
				}
				for (int i = 0; i < this.GetFontCount(); i++)
				{
					if (StringUtil.IsEmpty(this.fonts[i].FontId))
					{
						num = i;
						// Jumping i to the count stops the scan at the first free slot.
						i = this.GetFontCount();
					}
				}
				if (num < 0)
				{
					num = this.GetFontCount();
				}
			}
			FontManager.FontEntry entry = null;
			if (num < 0)
			{
				entry = this.standardFont;
			}
			else if (num < this.GetFontCount())
			{
				entry = this.fonts[num];
			}
			else
			{
				entry = new FontManager.FontEntry();
				this.fonts.Add(entry);
			}
			// A slot that is already loaded cannot be re-registered, which matters mostly for the
			// standard slot.
			if (entry.IsLoaded)
			{
				Log.Error("Font is already loaded");
				return -2;
			}
			if (useMainFont)
			{
				entry.UsesMainFont = true;
			}
			else
			{
				entry.UsesMainFont = false;
				entry.Asset.CopyFrom(source);
			}
			if (id != null)
			{
				entry.FontId = id;
			}
			else
			{
				// The standard slot gets a fixed id so that LoadAllFonts, which skips empty ids,
				// will load it.
				entry.FontId = "MWIN_STANDARD_FONT";
			}
			if (id != null)
			{
				return num;
			}
			return 1;
		}

		public bool TryAddFontAsset(FontFace.FontSource source)
		{
			return this.RegisterFont(null, source, false) >= 0;
		}

		public bool TryAddMainFont()
		{
			return this.RegisterFont(null, null, true) >= 0;
		}

		public int AddNamedFont(string id, FontFace.FontSource source)
		{
			if (string.IsNullOrEmpty(id))
			{
				Log.Error("No id specified");
				return -2;
			}
			return this.RegisterFont(id, source, false);
		}

		public int AddMainFont(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				Log.Error("No id specified");
				return -2;
			}
			return this.RegisterFont(id, null, true);
		}

		/// <summary>
		/// -1 addresses the standard font. Returns the new style's index within that font: the
		/// first style is 0, the next 1. Names are not checked for duplicates, so a repeated name
		/// can only ever be found through its first occurrence.
		/// </summary>
		public int AddFontStyle(int fontNum, string styleName, float width, float height, float red, float green, float blue, float alpha)
		{
			FontManager.FontEntry entry;
			if (fontNum == -1)
			{
				entry = this.standardFont;
			}
			else
			{
				if (fontNum < 0 || fontNum >= this.GetFontCount())
				{
					Log.Error(string.Concat(new string[]
					{
						"Bad font num : ",
						fontNum.ToString(),
						"(",
						this.GetFontCount().ToString(),
						")"
					}));
					return -1;
				}
				entry = this.fonts[fontNum];
			}
			if (StringUtil.IsEmpty(styleName) || width <= 0f || height <= 0f)
			{
				Log.Report(Log.MessageId.BadArgument);
				return -1;
			}
			FontManager.FontStyle style = default(FontManager.FontStyle);
			style.StyleName = styleName;
			style.Size = new Vector2(width, height);
			// The style is a struct, so the list stores a copy of this local value once it is
			// filled.
			style.Colour.Set(red, green, blue, alpha);
			entry.Styles.Add(style);
			return entry.Styles.Count - 1;
		}

		public FontManager.FontStyle? FindFontStyle(int fontNum, string styleName)
		{
			FontManager.FontEntry entry;
			if (fontNum == -1)
			{
				entry = this.standardFont;
			}
			else
			{
				if (fontNum < 0 || fontNum >= this.GetFontCount())
				{
					Log.Error(string.Concat(new string[]
					{
						"Bad font num : ",
						fontNum.ToString(),
						"(",
						this.GetFontCount().ToString(),
						")"
					}));
					return null;
				}
				entry = this.fonts[fontNum];
			}
			if (StringUtil.IsEmpty(styleName))
			{
				Log.Report(Log.MessageId.BadArgument);
				return null;
			}
			// A linear scan that returns the first style whose name matches exactly.
			for (int i = 0; i < entry.Styles.Count; i++)
			{
				if (entry.Styles[i].StyleName.Equals(styleName))
				{
					return new FontManager.FontStyle?(entry.Styles[i]);
				}
			}
			Log.Error(string.Concat(new string[]
			{
				"Font style '",
				styleName,
				"' not found in font ",
				fontNum.ToString(),
				"."
			}));
			return null;
		}

		/// <summary>
		/// A null id targets the standard slot, which is cleared but kept. A named entry has its
		/// graphics unloaded, is reset, and is then removed from the list.
		/// </summary>
		public bool UnloadFont(string id)
		{
			int num = -1;
			if (id != null)
			{
				for (int i = 0; i < this.GetFontCount(); i++)
				{
					if (StringUtil.AreEqual(id, this.fonts[i].FontId))
					{
						num = i;
						i = this.GetFontCount();
					}
				}
				if (num < 0)
				{
					Log.Error("Font " + id + " does not exist");
					return false;
				}
			}
			FontManager.FontEntry entry;
			if (num == -1)
			{
				entry = this.standardFont;
			}
			else
			{
				if (num < 0 || num >= this.GetFontCount())
				{
					Log.Error(string.Concat(new string[]
					{
						"Bad font num ",
						num.ToString(),
						" (",
						this.GetFontCount().ToString(),
						")"
					}));
					return false;
				}
				entry = this.fonts[num];
			}
			// Rejects a slot that has no id but is still marked loaded.
			if (string.IsNullOrEmpty(entry.FontId) && entry.IsLoaded)
			{
				Log.Error("Font does not exist");
				return false;
			}
			if (entry.Graphics != null)
			{
				entry.Graphics.Unload();
				entry.Graphics = null;
			}
			if (entry.IsLoaded)
			{
				entry.Asset = new FontFace.FontSource("");
				entry.IsLoaded = false;
			}
			entry.Reset();
			if (id != null && num >= 0 && num < this.fonts.Count)
			{
				this.fonts.RemoveAt(num);
			}
			return true;
		}

		public bool UnloadStandardFont()
		{
			return this.UnloadFont(null);
		}

		public bool UnloadNamedFont(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				Log.Error("No id specified");
				return false;
			}
			return this.UnloadFont(id);
		}

		/// <summary>
		/// Runs backwards because each UnloadNamedFont removes its entry. Going from the end keeps
		/// the indices not yet visited valid.
		/// </summary>
		public void UnloadAllFonts()
		{
			for (int i = this.GetFontCount() - 1; i >= 0; i--)
			{
				if (!string.IsNullOrEmpty(this.fonts[i].FontId))
				{
					this.UnloadNamedFont(this.fonts[i].FontId);
				}
			}
		}

		public void ClearAllFonts()
		{
			this.UnloadStandardFont();
			this.UnloadAllFonts();
			this.fonts.Clear();
		}

		/// <summary>
		/// Visits the standard slot first (-1), then every list entry. Problems with the standard
		/// slot never affect the result. A list entry with no id, or one that fails to load, makes
		/// the result false, but the loop still tries the rest. For example, an unregistered
		/// standard slot plus two named fonts that load gives true.
		/// </summary>
		public bool LoadAllFonts()
		{
			bool result = true;
			for (int num = -1; num < this.GetFontCount(); num++)
			{
				FontManager.FontEntry entry;
				if (num == -1)
				{
					entry = this.standardFont;
				}
				else
				{
					entry = this.fonts[num];
				}
				if (string.IsNullOrEmpty(entry.FontId) || !this.LoadFontEntry(entry))
				{
					if (num >= 0)
					{
						result = false;
					}
				}
			}
			this.fontsLoaded = result;
			return result;
		}

		/// <summary>
		/// An entry that is already loaded returns true at once. Main-font entries leave Graphics
		/// null and rely on the game's main font. Asset entries get their own FontFace.
		/// </summary>
		private bool LoadFontEntry(FontManager.FontEntry entry)
		{
			if (entry == null || string.IsNullOrEmpty(entry.FontId))
			{
				Log.Report(Log.MessageId.BadArgument);
				return false;
			}
			if (entry.IsLoaded)
			{
				return true;
			}
			if (!entry.UsesMainFont && StringUtil.IsEmpty(entry.Asset.AssetName))
			{
				Log.Error("No font asset name.");
				return false;
			}
			// Stale graphics are released before new ones are created.
			if (entry.Graphics != null)
			{
				Log.Warning("Font was not null.");
				entry.Graphics.Unload();
				entry.Graphics = null;
			}
			if (entry.UsesMainFont)
			{
				if (this.game.MainFont == null)
				{
					Log.Error("No program main font.");
					return false;
				}
				if (!this.game.MainFont.EnsureGraphics())
				{
					Log.Error("Could not create program main font graphics.");
					return false;
				}
			}
			else
			{
				entry.Graphics = new FontFace(this.game, entry.Asset);
				if (!entry.Graphics.CreateGraphics())
				{
					Log.Error("Could not create font graphics.");
					return false;
				}
			}
			entry.IsLoaded = true;
			return true;
		}

		public bool TryLoadAllFonts()
		{
			return this.LoadAllFonts();
		}

		/// <summary>
		/// Releases graphics and clears the loaded flags but keeps ids, sources and styles, so
		/// LoadAllFonts can load the same registry again.
		/// </summary>
		public void UnloadGraphics()
		{
			for (int i = -1; i < this.GetFontCount(); i++)
			{
				FontManager.FontEntry entry;
				if (i == -1)
				{
					entry = this.standardFont;
				}
				else
				{
					entry = this.fonts[i];
				}
				if (entry.Graphics != null)
				{
					entry.Graphics.Unload();
					entry.Graphics = null;
				}
				entry.IsLoaded = false;
			}
			this.fontsLoaded = false;
		}

		/// <summary>
		/// Called from the finalizer.
		/// </summary>
		private void ReleaseFonts()
		{
			this.UnloadGraphics();
			for (int i = -1; i < this.GetFontCount(); i++)
			{
				FontManager.FontEntry entry;
				if (i == -1)
				{
					entry = this.standardFont;
				}
				else
				{
					entry = this.fonts[i];
				}
				if (entry.Graphics != null)
				{
					entry.Graphics.Unload();
					entry.Graphics = null;
				}
			}
			this.fontsLoaded = false;
		}

		public bool AreFontsLoaded()
		{
			return this.fontsLoaded;
		}

		/// <summary>
		/// -1 maps to the standard font. Anything below -1, such as the -2 returned by
		/// FindFontIndex, yields null.
		/// </summary>
		internal FontFace GetFontGraphics(int fontNum)
		{
			if (fontNum == -1)
			{
				return this.GetStandardFontGraphics(true);
			}
			if (fontNum < -1)
			{
				return null;
			}
			return this.GetFontGraphicsByIndex(fontNum);
		}

		public FontFace GetStandardFontGraphics(bool reportMissing = true)
		{
			if (this.standardFont.IsLoaded)
			{
				if (this.standardFont.UsesMainFont)
				{
					return this.game.MainFont;
				}
				return this.standardFont.Graphics;
			}
			else
			{
				if (reportMissing)
				{
					Log.Error("No standard font is loaded.");
				}
				return null;
			}
		}

		/// <summary>
		/// A registered but unloaded font returns null without logging, even when reportMissing is
		/// true.
		/// </summary>
		public FontFace GetNamedFontGraphics(string id, bool reportMissing)
		{
			if (string.IsNullOrEmpty(id))
			{
				Log.Error("No id specified");
				return null;
			}
			for (int i = 0; i < this.GetFontCount(); i++)
			{
				if (id.Equals(this.fonts[i].FontId))
				{
					if (!this.fonts[i].IsLoaded)
					{
						return null;
					}
					if (this.fonts[i].UsesMainFont)
					{
						return this.game.MainFont;
					}
					return this.fonts[i].Graphics;
				}
			}
			if (reportMissing)
			{
				Log.Error("Font " + id + " does not exist");
			}
			return null;
		}

		public FontFace GetFontGraphicsByIndex(int index)
		{
			if (index < 0 || index >= this.GetFontCount())
			{
				return null;
			}
			if (!this.fonts[index].IsLoaded)
			{
				return null;
			}
			if (this.fonts[index].UsesMainFont)
			{
				return this.game.MainFont;
			}
			return this.fonts[index].Graphics;
		}

		/// <summary>
		/// The reserved ids map to -1 (standard) and -2 (no font). Empty and unknown ids also give
		/// -2, which GetFontGraphics turns into null.
		/// </summary>
		public int FindFontIndex(string id, bool reportMissing = true)
		{
			if (string.IsNullOrEmpty(id))
			{
				return -2;
			}
			if (id.Equals("MWIN_FONT_DEFAULT"))
			{
				return -1;
			}
			if (id.Equals("MWIN_FONT_NONE"))
			{
				return -2;
			}
			for (int i = 0; i < this.GetFontCount(); i++)
			{
				if (StringUtil.AreEqual(id, this.fonts[i].FontId))
				{
					return i;
				}
			}
			if (reportMissing)
			{
				Log.Error("Font " + id + " does not exist");
			}
			return -2;
		}

		/// <summary>
		/// FindFont and GetDefaultFont forward unchanged to FindFontIndex and
		/// GetStandardFontGraphics.
		/// </summary>
		public int FindFont(string id, bool reportMissing = true) => FindFontIndex(id, reportMissing);
		public FontFace GetDefaultFont(bool reportMissing = true) => GetStandardFontGraphics(reportMissing);
		public FontFace A(bool reportMissing) => GetStandardFontGraphics(reportMissing);
		internal FontFace GetFont(int fontNum) => GetFontGraphics(fontNum);
		internal FontFace Get(int fontNum) => GetFontGraphics(fontNum);
		internal FontFace A(int fontNum) => GetFontGraphics(fontNum);
		public FontFace a(int index) => GetFontGraphicsByIndex(index);

		/// <summary>
		/// Releases any font graphics still held when the manager is collected.
		/// </summary>
		~FontManager()
		{
			this.ReleaseFonts();
		}
	}
}
