using Engine;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Common
{
	/// <summary>
	/// Window keeps one window rectangle, a list of control entries and a menu store. Menus can
	/// only be added before Create, and controls only after it; both hand back list indices that
	/// later calls take.
	/// </summary>
	public class Window
	{
		public enum ControlKind
		{
			Text,
			Radio,
			Button,
			Label,
			CheckBox,
			Slider,
			ListBox,
			TextBox
		}

		/// <summary>
		/// Record for one control added through AddControl. Its position in the window's elements
		/// list is the index that the Set, Get and element methods take.
		/// </summary>
		public class ControlEntry
		{
			public ControlKind Kind;

			public IDimension Bounds;

			public ClickHandler Click;

			public int Tag;

			public StateHandler StateChanged;

			public bool Checked;

			public SByteHolder ByteValue;

			public int Position;

			public IndexHandler IndexChanged;

			public int Value;

			public IntHolder IntValue;

			public SByteHolder ByteFlag;

			/// <summary>
			/// Each entry gets its own holder objects, so no two entries share one.
			/// </summary>
			public ControlEntry()
			{
				Bounds = default(IDimension);
				ByteValue = new SByteHolder(0);
				IntValue = new IntHolder(0);
				ByteFlag = new SByteHolder(0);
			}
		}

		private class MenuEntry
		{
			public string Caption;

			public List<MenuItem> Items;

			public MenuEntry()
			{
				Items = new List<MenuItem>();
			}
		}

		private class MenuItem
		{
			public string Text;

			public int Weight;
		}

		/// <summary>
		/// AddMenu's return value is a position in Entries, and AddMenuItem uses that position to
		/// find the menu.
		/// </summary>
		private class MenuStore
		{
			public List<MenuEntry> Entries;

			public MenuStore()
			{
				Entries = new List<MenuEntry>();
			}
		}

		/// <summary>
		/// Default X and Y of -1 are below zero, so Create centres the window when it gets a screen
		/// size, and AddControl centres a control the same way.
		/// </summary>
		public class WindowOptions
		{
			public bool Modal;

			public string Title;

			public IDimension Bounds;

			public ColourRGB Background;

			public WindowOptions()
			{
				Bounds = new IDimension(-1, -1, 400, 300);
				Background = new ColourRGB(0.94f, 0.94f, 0.94f);
			}
		}

		public delegate void ClickHandler();

		public delegate void StateHandler(bool value);

		public delegate void IndexHandler(int index);

		public delegate string TextProvider(int index);

		public delegate void ChangeHandler(int index);

		public enum RadioMode
		{
			Single,
			Multiple,
			Extended
		}

		public delegate bool IdleHandler();

		public const int DefaultPadding = 10;

		public const int DefaultSpacing = 8;

		/// <summary>
		/// Set by Create and cleared by Release. AddMenu and AddMenuItem need it false; AddControl,
		/// the element setters and GetWindowSize need it true.
		/// </summary>
		private bool isCreated;

		private IDimension bounds;

		/// <summary>
		/// ScaleBounds changes a rectangle only when this is above 1. Create sets it back to 1
		/// before fitting the window.
		/// </summary>
		private float scale;

		/// <summary>
		/// Control entries in the order they were added; an entry's index here is the handle
		/// returned by AddControl and its wrappers.
		/// </summary>
		private List<ControlEntry> elements;

		private MenuStore menus;

		private ChangeHandler changeHandler;

		public int CountElements()
		{
			return elements.Count;
		}

		/// <summary>
		/// Out-of-range indices give null instead of throwing, so callers must check the result.
		/// </summary>
		public ControlEntry GetElement(int index)
		{
			if (index < 0 || index >= elements.Count)
			{
				return null;
			}
			return elements[index];
		}

		public Window()
		{
			scale = 1f;
			bounds = default(IDimension);
			elements = new List<ControlEntry>();
			menus = new MenuStore();
		}

		/// <summary>
		/// The finalizer calls Release only for a created window, because Release complains when
		/// isCreated is false.
		/// </summary>
		~Window()
		{
			if (isCreated)
			{
				Release();
			}
			isCreated = false;
		}

		/// <summary>
		/// Returns the new menu's index, counted from 0. Returns -1 after Create, for a null
		/// caption, or when StringUtil.A(caption) is true.
		/// </summary>
		public int AddMenu(string caption)
		{
			if (isCreated)
			{
				Log.e("Call before creating window.");
				return -1;
			}
			if (caption == null || StringUtil.A(caption))
			{
				Log.B(null);
				return -1;
			}
			MenuEntry obj = new MenuEntry
			{
				Caption = caption
			};
			menus.Entries.Add(obj);
			return menus.Entries.Count - 1;
		}

		/// <summary>
		/// Returns the item's index within that menu, not across all menus. The text is stored
		/// unchecked; only the menu index is validated.
		/// </summary>
		public int AddMenuItem(int menu, string text, int weight)
		{
			if (isCreated)
			{
				Log.e("Call before creating window.");
				return -1;
			}
			if (menu < 0 || menu >= menus.Entries.Count)
			{
				Log.B(null);
				return -1;
			}
			MenuItem obj = new MenuItem
			{
				Text = text,
				Weight = weight
			};
			menus.Entries[menu].Items.Add(obj);
			return menus.Entries[menu].Items.Count - 1;
		}

		public void SetChangeHandler(ChangeHandler handler)
		{
			changeHandler = handler;
		}

		/// <summary>
		/// Fails when options is null or the window already exists. Otherwise it fits
		/// options.Bounds to the size returned by GameContext.ah, when there is one, and stores the
		/// result.
		/// </summary>
		public bool Create(WindowOptions options)
		{
			if (!Log.a(options != null, "No info specified"))
			{
				return false;
			}
			if (!Log.a(!isCreated, "Window already created"))
			{
				return false;
			}
			scale = 1f;
			Dimension? dimension = null;
			dimension = GameContext.ah();
			IDimension windowBounds = options.Bounds;
			// The steps run in a fixed order. Size is clamped first, so the centring and the later
			// pushes back inside never work with a rectangle larger than the screen.
			if (dimension.HasValue)
			{
				if ((float)windowBounds.W > dimension.Value.W)
				{
					windowBounds.W = (int)dimension.Value.W;
				}
				if ((float)windowBounds.H > dimension.Value.H)
				{
					windowBounds.H = (int)dimension.Value.H;
				}
				if (windowBounds.X < 0)
				{
					// Example: on a 1920 by 1080 screen the default 400 by 300 bounds give X =
					// (1920 - 400) / 2 = 760 and Y = (1080 - 300) / 2 = 390.
					windowBounds.X = (int)((dimension.Value.W - windowBounds.W) / 2f);
				}
				if (windowBounds.Y < 0)
				{
					windowBounds.Y = (int)((dimension.Value.H - windowBounds.H) / 2f);
				}
				// Example: X = 1800 with W = 400 on a 1920 wide screen ends at 2200, so X becomes
				// 1920 - 400 = 1520.
				if ((float)(windowBounds.X + windowBounds.W) > dimension.Value.W)
				{
					windowBounds.X = (int)dimension.Value.W - windowBounds.W;
				}
				if ((float)(windowBounds.Y + windowBounds.H) > dimension.Value.H)
				{
					windowBounds.Y = (int)dimension.Value.H - windowBounds.H;
				}
				ScaleBounds("Win", ref windowBounds, (int)dimension.Value.W, (int)dimension.Value.H, false);
			}
			bounds = windowBounds;
			// Clearing the list means control indices restart at 0 for each created window.
			elements.Clear();
			isCreated = true;
			return true;
		}

		public bool GetWindowSize(out int width, out int height)
		{
			if (!Log.a(isCreated, "No window"))
			{
				width = 0;
				height = 0;
				return false;
			}
			width = bounds.W;
			height = bounds.H;
			return true;
		}

		/// <summary>
		/// Scales W and H by scale. When relative is false, X and Y are scaled about the centre of
		/// a width by height area. When relative is true, they are scaled from the origin. Negative
		/// coordinates are never moved.
		/// </summary>
		private void ScaleBounds(string name, ref IDimension target, float width, float height, bool relative)
		{
			if (!(scale <= 1f))
			{
				target.W = (int)(target.W * scale);
				target.H = (int)(target.H * scale);
				if (!relative)
				{
					// Example with scale 2, width 1000, X 400: offsetX = 500 - 400 = 100, doubled
					// to 200, so X = 500 - 200 = 300, twice as far from the centre.
					float offsetX = width / 2f - target.X;
					float offsetY = height / 2f - target.Y;
					offsetX *= scale;
					offsetY *= scale;
					if (target.X >= 0)
					{
						target.X = (int)(width / 2f - offsetX);
					}
					if (target.Y >= 0)
					{
						target.Y = (int)(height / 2f - offsetY);
					}
				}
				else
				{
					if (target.X >= 0)
					{
						target.X = (int)(target.X * scale);
					}
					if (target.Y >= 0)
					{
						target.Y = (int)(target.Y * scale);
					}
				}
			}
		}

		public bool Run(double timeout = 0.0, IdleHandler idle = null)
		{
			if (!isCreated)
			{
				Log.b(null);
				return false;
			}
			Log.e("Could not run window loop.");
			return false;
		}

		public bool Stop()
		{
			if (!isCreated)
			{
				Log.b(null);
				return false;
			}
			Log.e("Could not stop window loop.");
			return false;
		}

		public bool ShowWindow()
		{
			if (!isCreated)
			{
				return false;
			}
			Log.F(null);
			return false;
		}

		public void Release()
		{
			if (!Log.a(isCreated, "No window"))
			{
				return;
			}
			isCreated = false;
		}

		/// <summary>
		/// Clamps the control to the window's stored size, centres negative coordinates, and pushes
		/// overflowing ones back inside, in the same order as Create. Returns the new index, or -1
		/// when no window exists.
		/// </summary>
		public int AddControl(ControlKind kind, IDimension controlBounds, string name)
		{
			if (!Log.a(isCreated, "No window"))
			{
				return -1;
			}
			if (controlBounds.W > bounds.W)
			{
				controlBounds.W = bounds.W;
			}
			if (controlBounds.H > bounds.H)
			{
				controlBounds.H = bounds.H;
			}
			if (controlBounds.X < 0)
			{
				// Example: window 400 by 300, control W 100 with X = -1 gives X = 200 - 50 = 150.
				controlBounds.X = (int)(bounds.W / 2f - controlBounds.W / 2f);
			}
			if (controlBounds.Y < 0)
			{
				controlBounds.Y = (int)(bounds.H / 2f - controlBounds.H / 2f);
			}
			if (controlBounds.X + controlBounds.W > bounds.W)
			{
				controlBounds.X = bounds.W - controlBounds.W;
			}
			// Example: Y = 250 with H = 80 in a 300 high window ends at 330, so Y becomes 300 - 80
			// = 220.
			if (controlBounds.Y + controlBounds.H > bounds.H)
			{
				controlBounds.Y = bounds.H - controlBounds.H;
			}
			ScaleBounds(name, ref controlBounds, bounds.W, bounds.H, true);
			ControlEntry obj = new ControlEntry
			{
				Kind = kind,
				Bounds = controlBounds
			};
			elements.Add(obj);
			return elements.Count - 1;
		}

		public int AddText([Tutorials.ParamTag][In] ref IDimension area, string text)
		{
			return AddControl(ControlKind.Text, area, text);
		}

		/// <summary>
		/// The index is returned even when SetElementMode fails; only an AddControl failure gives
		/// -1.
		/// </summary>
		public int AddRadio([Tutorials.ParamTag][In] ref IDimension area, string text, RadioMode mode)
		{
			int index = AddControl(ControlKind.Radio, area, text);
			if (index < 0)
			{
				return -1;
			}
			SetElementMode(index, mode);
			return index;
		}

		/// <summary>
		/// SetClickHandler accepts the handler here because the entry was just added with kind
		/// Button; its result is not checked.
		/// </summary>
		public int AddButton([Tutorials.ParamTag][In] ref IDimension area, string text, ClickHandler handler)
		{
			int index = AddControl(ControlKind.Button, area, text);
			if (index < 0)
			{
				return -1;
			}
			SetClickHandler(index, handler);
			return index;
		}

		public int AddLabel([Tutorials.ParamTag][In] ref IDimension area, string text)
		{
			int index = AddControl(ControlKind.Label, area, text);
			if (index < 0)
			{
				return -1;
			}
			return index;
		}

		/// <summary>
		/// The control is added with an empty name, and its text goes through SetColumnText. The
		/// index is returned only when both calls succeed.
		/// </summary>
		public int AddCheckBox([Tutorials.ParamTag][In] ref IDimension area, int column, string text, StateHandler handler)
		{
			int index = AddControl(ControlKind.CheckBox, area, "");
			if (index < 0)
			{
				return -1;
			}
			if (!SetColumnText(index, column, text))
			{
				return -1;
			}
			SetStateHandler(index, handler);
			return index;
		}

		/// <summary>
		/// Same pattern as AddCheckBox, but the text goes through SetElementPart and the handler is
		/// set with SetIndexHandler.
		/// </summary>
		public int AddListBox([Tutorials.ParamTag][In] ref IDimension area, int part, string text, IndexHandler handler)
		{
			int index = AddControl(ControlKind.ListBox, area, "");
			if (index < 0)
			{
				return -1;
			}
			if (!SetElementPart(index, part, text))
			{
				return -1;
			}
			SetIndexHandler(index, handler);
			return index;
		}

		public int AddTextBox([Tutorials.ParamTag][In] ref IDimension area, string text)
		{
			int index = AddControl(ControlKind.TextBox, area, "");
			if (index < 0)
			{
				return -1;
			}
			if (!SetElementName(index, text))
			{
				return -1;
			}
			return index;
		}

		/// <summary>
		/// A missing window and an out-of-range index are handled together, returning false after
		/// Log.b.
		/// </summary>
		public bool SetElementVisible(int index, bool visible)
		{
			if (!isCreated || index < 0 || index >= elements.Count)
			{
				Log.b(null);
				return false;
			}
			_ = elements[index];
			Log.F(null);
			return false;
		}

		public bool ShowElement(int index)
		{
			return SetElementVisible(index, true);
		}

		public bool HideElement(int index)
		{
			return SetElementVisible(index, false);
		}

		public bool SetElementText(int index, string text)
		{
			if (!isCreated || index < 0 || index >= elements.Count)
			{
				Log.b(null);
				return false;
			}
			_ = elements[index];
			Log.F(null);
			return false;
		}

		public bool SetElementMode(int index, RadioMode mode)
		{
			if (!isCreated || index < 0 || index >= elements.Count)
			{
				Log.b(null);
				return false;
			}
			_ = elements[index];
			return true;
		}

		/// <summary>
		/// Only Button entries take a click handler; for any other kind the call returns false and
		/// nothing is stored.
		/// </summary>
		public bool SetClickHandler(int index, ClickHandler handler)
		{
			if (!isCreated || index < 0 || index >= elements.Count)
			{
				Log.b(null);
				return false;
			}
			if (!Log.a(elements[index].Kind == ControlKind.Button, "Not a push button"))
			{
				return false;
			}
			elements[index].Click = handler;
			return true;
		}

		public bool RemoveElement(int index)
		{
			Log.F(null);
			return false;
		}

		public bool SetColumnText(int index, int column, string text)
		{
			Log.F(null);
			return false;
		}

		public bool SetStateHandler(int index, StateHandler handler)
		{
			Log.F(null);
			return false;
		}

		public bool SetFlags(int index, bool first, bool second)
		{
			Log.F(null);
			return false;
		}

		public bool ResetElement(int index)
		{
			Log.F(null);
			return false;
		}

		public bool SetElementTextFlag(int index, string text, bool flag)
		{
			Log.F(null);
			return false;
		}

		public bool EnableElement(int index)
		{
			Log.F(null);
			return false;
		}

		public bool SetElementPart(int index, int part, string text)
		{
			Log.F(null);
			return false;
		}

		public bool SetTextProvider(int index, int column, TextProvider provider)
		{
			Log.F(null);
			return false;
		}

		public bool SetIndexHandler(int index, IndexHandler handler)
		{
			Log.F(null);
			return false;
		}

		public bool SetElementValue(int index, int value)
		{
			Log.F(null);
			return false;
		}

		public bool GetElementValue(int index, ref int value)
		{
			Log.F(null);
			return false;
		}

		public bool SetElementLabel(int index, string text)
		{
			Log.F(null);
			return false;
		}

		public int GetElementState(int index)
		{
			Log.F(null);
			return 0;
		}

		public bool SetElementName(int index, string text)
		{
			Log.F(null);
			return false;
		}
	}
}

namespace Common
{
	public static class DataPacker
	{
		/// <summary>
		/// Pipeline: copy the input, run FileStore.A on the copy, zlib-compress, Base64-encode,
		/// then make the text URL-safe. DecryptFromBase64 undoes these steps in reverse order. Any
		/// failure or exception gives null.
		/// </summary>
		public static string EncryptToBase64(string cipher, byte[] data, bool deflate = true)
		{
			if (StringUtil.A(cipher))
			{
				Log.e("No cipher");
				return null;
			}
			if (data == null || data.Length == 0)
			{
				Log.e("No data.");
				return null;
			}
			try
			{
				// FileStore.A gets a copy, so the caller's own array is never passed to it.
				byte[] array = new byte[data.Length];
				Buffer.BlockCopy(data, 0, array, 0, data.Length);
				if (!FileStore.A(cipher, array))
				{
					Log.e("Could not encrypt data.");
					return null;
				}
				// Compression comes after FileStore.A, so the decrypting side must decompress
				// before it calls FileStore.a.
				byte[] array2 = Compress(array);
				if (array2 == null || array2.Length == 0)
				{
					Log.e("Could not deflate data.");
					return null;
				}
				array = null;
				string text = Convert.ToBase64String(array2);
				if (text == null)
				{
					Log.e("Could not convert data to base64.");
					return null;
				}
				return ToUrlSafe(text);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		public static string EncryptText(string cipher, string data, bool deflate = true)
		{
			byte[] array = Tutorials.Utility.StringToUtf8Bytes(data, true);
			if (array == null)
			{
				return null;
			}
			return EncryptToBase64(cipher, array, deflate);
		}

		/// <summary>
		/// The buffer is one byte longer than the text, so a zero byte stays at the end;
		/// DecryptText requires that trailing zero. A null data throws inside the try, so the
		/// method returns null.
		/// </summary>
		public static string EncryptAscii(string cipher, string data, bool deflate = true)
		{
			try
			{
				byte[] array = new byte[data.Length + 1];
				// Encoding.ASCII replaces characters outside ASCII with '?', so such text does not
				// round-trip.
				Encoding.ASCII.GetBytes(data, 0, data.Length, array, 0);
				return EncryptToBase64(cipher, array, deflate);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		/// <summary>
		/// Swaps the three Base64 symbols that are awkward in URLs and file names. Example:
		/// "ab+/==" becomes "ab-.__".
		/// </summary>
		public static string ToUrlSafe(string text)
		{
			if (text == null)
			{
				return null;
			}
			if (text.Contains("+"))
			{
				text = text.Replace('+', '-');
			}
			if (text.Contains("/"))
			{
				text = text.Replace('/', '.');
			}
			if (text.Contains("="))
			{
				text = text.Replace('=', '_');
			}
			return text;
		}

		/// <summary>
		/// Standard Base64 output never holds '-', '.' or '_', so this swap exactly reverses
		/// ToUrlSafe for its output.
		/// </summary>
		public static string FromUrlSafe(string text)
		{
			if (text == null)
			{
				return null;
			}
			if (text.Contains("-"))
			{
				text = text.Replace('-', '+');
			}
			if (text.Contains("."))
			{
				text = text.Replace('.', '/');
			}
			if (text.Contains("_"))
			{
				text = text.Replace('_', '=');
			}
			return text;
		}

		public static byte[] DecryptFromBase64(string cipher, string data)
		{
			if (StringUtil.A(cipher))
			{
				Log.e("No cipher");
				return null;
			}
			if (StringUtil.A(data))
			{
				Log.e("No data.");
				return null;
			}
			try
			{
				// Convert.FromBase64String throws FormatException on bad input; the catch turns
				// that into null.
				byte[] array = Convert.FromBase64String(FromUrlSafe(data));
				if (array == null || array.Length == 0)
				{
					Log.e("Could not decode data.");
					return null;
				}
				// Decompression runs before FileStore.a, the reverse of the order in
				// EncryptToBase64.
				byte[] array2 = Decompress(array);
				if (array2 == null || array2.Length == 0)
				{
					Log.e("Could not decompress data.");
					return null;
				}
				array = null;
				if (!FileStore.a(cipher, array2))
				{
					Log.e("Could not decrypt data.");
					return null;
				}
				return array2;
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		/// <summary>
		/// Expects the zero-terminated form that EncryptAscii produces. Example: decrypted bytes
		/// 'h', 'i', 0 yield "hi"; a last byte other than zero is rejected.
		/// </summary>
		public static string DecryptText(string cipher, string data)
		{
			byte[] array = DecryptFromBase64(cipher, data);
			if (array == null)
			{
				return null;
			}
			if (array.Length < 1)
			{
				Log.e("No bytes.");
				return null;
			}
			if (array[array.Length - 1] != 0)
			{
				Log.e("Not null terminated.");
				return null;
			}
			try
			{
				return Encoding.UTF8.GetString(array, 0, array.Length - 1);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		/// <summary>
		/// Upper-cases letters, maps '1' and 'L' to 'I', and drops every character not in
		/// Base32.Alphabet, including '=' padding and separators. Example: "ab1-l" becomes "ABII".
		/// </summary>
		public static string NormalizeBase32(string text)
		{
			if (text == null)
			{
				Log.B(null);
				return null;
			}
			string result = "";
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c >= 'a' && c <= 'z')
				{
					// Shifts 'a' through 'z' to 'A' through 'Z' using their ASCII codes 97 and 65.
					c = (char)(c - 97 + 65);
				}
				if (c == '1' || c == 'L')
				{
					c = 'I';
				}
				for (int j = 0; j < Base32.Alphabet.Length; j++)
				{
					if (c == Base32.Alphabet[j])
					{
						result += c;
						// Setting j to the alphabet length ends the inner search once the
						// character is found.
						j = Base32.Alphabet.Length;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Order: normalise the text, decode Base32, decompress, then run FileStore.a. No URL-safe
		/// or Base64 step is involved.
		/// </summary>
		public static byte[] DecryptBase32(string cipher, string data)
		{
			if (StringUtil.A(cipher))
			{
				Log.e("No cipher");
				return null;
			}
			if (data == null || StringUtil.A(data))
			{
				Log.e("No data.");
				return null;
			}
			string text = NormalizeBase32(data);
			// When normalisation leaves nothing, this returns null without a log message.
			if (StringUtil.A(text))
			{
				return null;
			}
			_ = text.Length;
			byte[] array = null;
			try
			{
				// Base32.Decode throws on characters outside its alphabet; the catch leaves array
				// null, which the next check reports.
				array = Base32.Decode(text);
			}
			catch (Exception ex)
			{
				Log.A(ex);
			}
			if (array == null || array.Length == 0)
			{
				Log.e("Could not decode from base 32");
				return null;
			}
			text = null;
			byte[] array2 = Decompress(array);
			if (array2 == null || array2.Length == 0)
			{
				Log.e("Could not inflate data.");
				return null;
			}
			array = null;
			if (!FileStore.a(cipher, array2))
			{
				Log.e("Could not decrpyt data.");
				array2 = null;
				return null;
			}
			return array2;
		}

		/// <summary>
		/// Same as EncryptToBase64 without compression; DecryptToBytes is its reverse.
		/// </summary>
		public static string EncryptToString(string cipher, byte[] data)
		{
			if (StringUtil.A(cipher))
			{
				Log.e("No cipher");
				return null;
			}
			if (data == null || data.Length == 0)
			{
				Log.e("No data.");
				return null;
			}
			try
			{
				byte[] array = new byte[data.Length];
				Buffer.BlockCopy(data, 0, array, 0, data.Length);
				if (!FileStore.A(cipher, array))
				{
					Log.e("Could not encrypt data.");
					return null;
				}
				string text = Convert.ToBase64String(array);
				if (text == null)
				{
					Log.e("Could not convert data to base64.");
					return null;
				}
				return ToUrlSafe(text);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		/// <summary>
		/// Adds the trailing zero byte that DecryptToText checks for.
		/// </summary>
		public static string EncryptAsciiString(string cipher, string data)
		{
			try
			{
				byte[] array = new byte[data.Length + 1];
				Encoding.ASCII.GetBytes(data, 0, data.Length, array, 0);
				return EncryptToString(cipher, array);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		public static byte[] DecryptToBytes(string cipher, string data)
		{
			if (StringUtil.A(cipher))
			{
				Log.e("No cipher");
				return null;
			}
			if (StringUtil.A(data))
			{
				Log.e("No data.");
				return null;
			}
			try
			{
				byte[] array = Convert.FromBase64String(FromUrlSafe(data));
				if (array == null || array.Length == 0)
				{
					Log.e("Could not decode data.");
					return null;
				}
				if (!FileStore.a(cipher, array))
				{
					Log.e("Could not decrypt data.");
					return null;
				}
				return array;
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		/// <summary>
		/// Same terminator rule as DecryptText, but for data that was never compressed.
		/// </summary>
		public static string DecryptToText(string cipher, string data)
		{
			byte[] array = DecryptToBytes(cipher, data);
			if (array == null)
			{
				return null;
			}
			if (array.Length < 1)
			{
				Log.e("No bytes.");
				return null;
			}
			if (array[array.Length - 1] != 0)
			{
				Log.e("Not null terminated.");
				return null;
			}
			try
			{
				return Encoding.UTF8.GetString(array, 0, array.Length - 1);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		/// <summary>
		/// Same as EncryptToBase64 but returns the compressed bytes without text encoding;
		/// DecryptBytes reverses it.
		/// </summary>
		public static byte[] EncryptDeflated(string cipher, byte[] data, bool deflate = true)
		{
			if (StringUtil.A(cipher))
			{
				Log.e("No cipher");
				return null;
			}
			if (data == null || data.Length == 0)
			{
				Log.e("No data.");
				return null;
			}
			try
			{
				byte[] array = new byte[data.Length];
				Buffer.BlockCopy(data, 0, array, 0, data.Length);
				if (!FileStore.A(cipher, array))
				{
					Log.e("Could not encrpyt data.");
					return null;
				}
				byte[] array2 = Compress(array);
				if (array2 == null || array2.Length == 0)
				{
					Log.e("Could not deflate data.");
					return null;
				}
				array = null;
				return array2;
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		/// <summary>
		/// Plain zlib compression with no cipher step; Inflate reverses it.
		/// </summary>
		public static byte[] Deflate(byte[] data, bool bCompressionOnly = true)
		{
			if (data == null || data.Length == 0)
			{
				Log.e("No data.");
				return null;
			}
			try
			{
				byte[] array = Compress(data);
				if (array == null || array.Length == 0)
				{
					Log.e("Could not deflate data.");
					return null;
				}
				return array;
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		public static byte[] Inflate(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				Log.e("No data.");
				return null;
			}
			byte[] array = Decompress(data);
			if (array == null || array.Length == 0)
			{
				Log.e("Could not inflate data.");
				return null;
			}
			return array;
		}

		/// <summary>
		/// Reverses EncryptDeflated: decompress first, then FileStore.a on the result.
		/// </summary>
		public static byte[] DecryptBytes(string cipher, byte[] data)
		{
			if (StringUtil.A(cipher))
			{
				Log.e("No cipher");
				return null;
			}
			if (data == null || data.Length == 0)
			{
				Log.e("No data.");
				return null;
			}
			byte[] array = Decompress(data);
			if (array == null || array.Length == 0)
			{
				Log.e("Could not inflate data.");
				return null;
			}
			if (!FileStore.a(cipher, array))
			{
				Log.e("Could not decrpyt data.");
				return null;
			}
			return array;
		}

		/// <summary>
		/// ZlibStream.CompressBuffer writes zlib-format data. Exceptions are logged and turned into
		/// null, which every caller checks together with an empty result.
		/// </summary>
		private static byte[] Compress(byte[] data)
		{
			try
			{
				return ZlibStream.CompressBuffer(data);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}

		private static byte[] Decompress(byte[] data)
		{
			try
			{
				return ZlibStream.UncompressBuffer(data);
			}
			catch (Exception ex)
			{
				Log.A(ex);
				return null;
			}
		}
	}
}

namespace Common
{
	/// <summary>
	/// Base32 with a 32-symbol alphabet that leaves out L, O, 0 and 1; a character's value is its
	/// index in Alphabet.
	/// </summary>
	public static class Base32
	{
		public static readonly char[] Alphabet = "ABCDEFGHIJKMNPQRSTUVWXYZ23456789".ToCharArray();

		public static byte[] Decode(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				throw new ArgumentNullException("input");
			}
			input = input.TrimEnd('=');
			// Each character carries 5 bits, so the byte count rounds down. Example: 8 characters
			// give 40 bits, which is 5 bytes; 7 characters give 35 / 8 = 4 bytes.
			int byteCount = input.Length * 5 / 8;
			byte[] result = new byte[byteCount];
			byte current = 0;
			byte bitsRemaining = 8;
			int mask = 0;
			int index = 0;
			string text = input;
			foreach (char c in text)
			{
				int value = CharToValue(c);
				// While more than 5 bits of the current byte are free, the whole value is shifted
				// into the top. Example: the first value goes in shifted left by 3, leaving 3 bits
				// free.
				if (bitsRemaining > 5)
				{
					mask = value << bitsRemaining - 5;
					current = (byte)(current | mask);
					bitsRemaining = (byte)(bitsRemaining - 5);
					continue;
				}
				// Otherwise the value's high bits fill the byte, which is stored, and its low bits
				// start the next byte. Example with 3 bits free: value >> 2 completes the byte,
				// value << 6 keeps 2 bits, and 6 bits are free.
				mask = value >> 5 - bitsRemaining;
				current = (byte)(current | mask);
				result[index++] = current;
				current = (byte)(value << 3 + bitsRemaining);
				bitsRemaining = (byte)(bitsRemaining + 3);
			}
			// A partly filled last byte is stored only if the array still has room for it.
			if (index != byteCount)
			{
				result[index] = current;
			}
			return result;
		}

		/// <summary>
		/// Emits 8 characters per 5 input bytes, padding with '=' up to that length.
		/// </summary>
		public static string Encode(byte[] input)
		{
			if (input == null || input.Length == 0)
			{
				throw new ArgumentNullException("input");
			}
			int charCount = (int)Math.Ceiling((double)input.Length / 5.0) * 8;
			char[] result = new char[charCount];
			byte next = 0;
			byte bitsRemaining = 5;
			int index = 0;
			byte[] bytes = input;
			// Example, one byte 0xFF: the first character gets 0xFF >> 3 = 31. bitsRemaining drops
			// to 2 and next becomes (0xFF << 2) & 0x1F = 28, which the tail writes, followed by
			// six '='.
			foreach (byte value in bytes)
			{
				next = (byte)(next | (value >> 8 - bitsRemaining));
				result[index++] = ValueToChar(next);
				if (bitsRemaining < 4)
				{
					next = (byte)((value >> 3 - bitsRemaining) & 0x1F);
					result[index++] = ValueToChar(next);
					bitsRemaining = (byte)(bitsRemaining + 5);
				}
				bitsRemaining = (byte)(bitsRemaining - 3);
				next = (byte)((value << bitsRemaining) & 0x1F);
			}
			if (index != charCount)
			{
				result[index++] = ValueToChar(next);
				while (index != charCount)
				{
					result[index++] = '=';
				}
			}
			return new string(result);
		}

		/// <summary>
		/// Linear search over Alphabet. Any other character throws ArgumentException, so callers
		/// must normalise the input first, as DecryptBase32 does.
		/// </summary>
		private static int CharToValue(char c)
		{
			for (int i = 0; i < Alphabet.Length; i++)
			{
				if (c == Alphabet[i])
				{
					return i;
				}
			}
			throw new ArgumentException("Character '" + c + "' is not a Base32 character.", "c");
		}

		private static char ValueToChar(byte b)
		{
			if (b < 0 || b >= Alphabet.Length)
			{
				throw new ArgumentException("Byte " + ((int)b).ToString() + " is not a value Base32 value.", "b");
			}
			return Alphabet[b];
		}
	}
}
