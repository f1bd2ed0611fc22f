using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Common;

namespace Tutorials
{
	/// <summary>
	/// The game's texts in every language found in the texts folder. Each language is one UTF-8
	/// text file: header lines "@Name=", "@Native=" and "@Code=", then one "Key=Text" line per
	/// text ("\n" is a line break, "|" separates the items of a list key, "\|" and "\\" stand for
	/// themselves; blank lines and lines starting with '#' are skipped). Keys get ids in the order
	/// they are first read, English first; a key a language lacks falls back to English.
	/// Loading runs in three steps (find the languages, read their texts, build the key table),
	/// then B() picks the starting language.
	/// </summary>
	public static class Localizer
	{
		private const string DefaultExtension = ".txt";
		private const string EnglishName = "English";

		private class Language
		{
			public string File;
			public string Name;
			public string Native;
			public string Code;
			public Dictionary<string, string> Texts = new Dictionary<string, string>(StringComparer.Ordinal);
		}

		private static readonly List<Language> languages = new List<Language>();
		private static readonly List<string> keys = new List<string>();
		private static readonly Dictionary<string, int> keyIds = new Dictionary<string, int>(StringComparer.Ordinal);
		private static int current = -1;
		private static LocalizedText[] texts;
		private static LocalizedText[][] lists;

		#region Loading

		/// <summary>
		/// Finds the language files (extension ".txt" when none is given) in the folder and reads
		/// their headers. Without append, languages loaded before are dropped first. False when the
		/// folder or its files are missing.
		/// </summary>
		public static bool A(string folder, string extension, bool append)
		{
			if (!append)
			{
				K();
			}
			if (StringUtil.A(folder) || !Directory.Exists(folder))
			{
				Log.e("No texts folder <" + folder + ">.");
				return false;
			}
			string[] files;
			try
			{
				files = Directory.GetFiles(folder, "*" + (extension ?? DefaultExtension));
			}
			catch (Exception ex)
			{
				Log.A(ex, folder);
				return false;
			}
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Language language = new Language();
				language.File = file;
				language.Name = Path.GetFileNameWithoutExtension(file);
				if (!ReadFile(language, true))
				{
					continue;
				}
				if (FindLanguage(language.Name) >= 0)
				{
					Log.e("Language " + language.Name + " found twice.");
					continue;
				}
				languages.Add(language);
			}
			if (languages.Count == 0)
			{
				Log.e("No language files in <" + folder + ">.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the texts of every language found. False when a file cannot be read or holds no
		/// text.
		/// </summary>
		public static bool A()
		{
			bool ok = languages.Count > 0;
			foreach (Language language in languages)
			{
				language.Texts.Clear();
				if (!ReadFile(language, false) || language.Texts.Count == 0)
				{
					Log.e("No texts read for " + language.Name + ".");
					ok = false;
				}
			}
			return ok;
		}

		/// <summary>
		/// Builds the key table: English keys first, in file order, then keys only other languages
		/// have. False when there are no keys or no English texts.
		/// </summary>
		public static bool a()
		{
			keys.Clear();
			keyIds.Clear();
			int english = FindLanguage(EnglishName);
			if (english < 0)
			{
				Log.e("No English texts.");
				return false;
			}
			AddKeys(languages[english]);
			foreach (Language language in languages)
			{
				AddKeys(language);
			}
			if (current >= 0)
			{
				SelectTexts(current);
			}
			return keys.Count > 0;
		}

		/// <summary>
		/// Picks the starting language: the one named after the system's language, else English.
		/// </summary>
		public static void B()
		{
			int index = -1;
			try
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				while (culture != null && !culture.Equals(CultureInfo.InvariantCulture) && index < 0)
				{
					index = FindLanguage(culture.EnglishName);
					culture = culture.Parent;
				}
			}
			catch (Exception ex)
			{
				Log.A(ex, "Culture");
			}
			if (index < 0)
			{
				index = FindLanguage(EnglishName);
			}
			if (index < 0 && languages.Count > 0)
			{
				index = 0;
			}
			C(index);
		}

		/// <summary>
		/// Selects a language by name (a saved choice); an unknown name keeps the current one.
		/// </summary>
		public static void B(string name)
		{
			int index = FindLanguage(name);
			if (index < 0)
			{
				Log.e("Unknown language <" + name + ">.");
				return;
			}
			C(index);
		}

		public static void C(int index)
		{
			if (index < 0 || index >= languages.Count)
			{
				Log.e("Bad language index " + index + ".");
				return;
			}
			current = index;
			SelectTexts(index);
		}

		public static int G()
		{
			return languages.Count;
		}

		/// <summary>
		/// Drops every language and text.
		/// </summary>
		public static void K()
		{
			languages.Clear();
			keys.Clear();
			keyIds.Clear();
			current = -1;
			texts = null;
			lists = null;
		}

		#endregion Loading
		#region Current language

		public static string g()
		{
			return current >= 0 ? languages[current].Name : null;
		}

		public static int i()
		{
			return current;
		}

		public static string A(int index)
		{
			if (index < 0 || index >= languages.Count)
			{
				return null;
			}
			return languages[index].Name;
		}

		/// <summary>
		/// True when the current language is English.
		/// </summary>
		public static bool C()
		{
			return current >= 0 && StringUtil.A(languages[current].Name, EnglishName);
		}

		/// <summary>
		/// The current language's name in that language.
		/// </summary>
		public static string H()
		{
			if (current < 0)
			{
				return null;
			}
			return StringUtil.a(languages[current].Native) ? languages[current].Native : languages[current].Name;
		}

		/// <summary>
		/// The current language's code, e.g. "GB" or "JP".
		/// </summary>
		public static string GetLanguageCode()
		{
			return current >= 0 ? languages[current].Code : null;
		}

		public static string h() => GetLanguageCode();

		#endregion Current language
		#region Lookup

		/// <summary>
		/// The text of a key in the current language; a missing key gives its own name.
		/// </summary>
		public static LocalizedText D(string key)
		{
			int id = d(key);
			if (id < 0)
			{
				Log.e("Missing text <" + key + ">.");
				return new LocalizedText(key);
			}
			return D(id);
		}

		public static LocalizedText Find(string key) => D(key);

		public static LocalizedText Get(string key) => D(key);

		/// <summary>
		/// The text with the given id; null for an unknown id.
		/// </summary>
		public static LocalizedText D(int id)
		{
			if (texts == null || id < 0 || id >= texts.Length)
			{
				return null;
			}
			return texts[id];
		}

		public static LocalizedText Get(int id) => D(id);

		/// <summary>
		/// The id of a key, or -1 when no language has it.
		/// </summary>
		public static int d(string key)
		{
			int id;
			if (key == null || !keyIds.TryGetValue(key, out id))
			{
				return -1;
			}
			return id;
		}

		public static int GetId(string key) => d(key);

		public static int FindIndex(string key) => d(key);

		/// <summary>
		/// The text of a key, or the fallback when the key is missing (logged when log is set).
		/// </summary>
		public static LocalizedText B(string key, string fallback, bool log)
		{
			int id = d(key);
			if (id < 0)
			{
				if (log)
				{
					Log.e("Missing text <" + key + ">.");
				}
				return new LocalizedText(fallback);
			}
			return D(id);
		}

		/// <summary>
		/// The text of a key with {0}, {1}... replaced by the arguments.
		/// </summary>
		public static string A(string key, params object[] args)
		{
			string text = D(key).GetText();
			if (args == null || args.Length == 0 || text == null)
			{
				return text;
			}
			try
			{
				return string.Format(CultureInfo.CurrentCulture, text, args);
			}
			catch (FormatException ex)
			{
				Log.A(ex, key);
				return text;
			}
		}

		public static string Format(string key, params object[] args) => A(key, args);

		public static string Get(string key, params object[] args) => A(key, args);

		/// <summary>
		/// Item index of a list key; null when the key or the item is missing.
		/// </summary>
		public static LocalizedText B(string key, int index)
		{
			return a(d(key), index);
		}

		public static LocalizedText a(string key, int index) => B(key, index);

		public static LocalizedText GetListItem(string key, int index) => B(key, index);

		/// <summary>
		/// Item index of the list key with the given id; null when either is missing.
		/// </summary>
		public static LocalizedText a(int id, int index)
		{
			if (lists == null || id < 0 || id >= lists.Length || index < 0 || index >= lists[id].Length)
			{
				return null;
			}
			return lists[id][index];
		}

		public static LocalizedText GetListEntry(int id, int index) => a(id, index);

		public static bool HasList(string key)
		{
			return d(key) >= 0;
		}

		#endregion Lookup
		#region Implementation

		private static int FindLanguage(string name)
		{
			if (StringUtil.A(name))
			{
				return -1;
			}
			for (int index = 0; index < languages.Count; index++)
			{
				if (string.Equals(languages[index].Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return index;
				}
			}
			return -1;
		}

		private static void AddKeys(Language language)
		{
			foreach (string key in language.Texts.Keys)
			{
				if (!keyIds.ContainsKey(key))
				{
					keyIds.Add(key, keys.Count);
					keys.Add(key);
				}
			}
		}

		/// <summary>
		/// Makes the text objects of a language, falling back to English key by key.
		/// </summary>
		private static void SelectTexts(int index)
		{
			Language language = languages[index];
			int english = FindLanguage(EnglishName);
			texts = new LocalizedText[keys.Count];
			lists = new LocalizedText[keys.Count][];
			for (int id = 0; id < keys.Count; id++)
			{
				string text;
				if (!language.Texts.TryGetValue(keys[id], out text) && english >= 0)
				{
					languages[english].Texts.TryGetValue(keys[id], out text);
				}
				List<string> items = SplitList(text ?? "");
				texts[id] = new LocalizedText(Unescape(text ?? ""));
				lists[id] = new LocalizedText[items.Count];
				for (int item = 0; item < items.Count; item++)
				{
					lists[id][item] = new LocalizedText(Unescape(items[item]));
				}
			}
		}

		/// <summary>
		/// Reads a language file: only the "@" header lines when headerOnly is set, else the
		/// "Key=Text" lines.
		/// </summary>
		private static bool ReadFile(Language language, bool headerOnly)
		{
			string[] lines;
			try
			{
				lines = File.ReadAllLines(language.File, Encoding.UTF8);
			}
			catch (Exception ex)
			{
				Log.A(ex, language.File);
				return false;
			}
			foreach (string raw in lines)
			{
				string line = raw.TrimEnd('\r');
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				int split = line.IndexOf('=');
				if (split <= 0)
				{
					Log.e("Bad line in " + language.File + ": " + line);
					continue;
				}
				string name = line.Substring(0, split).Trim();
				string value = line.Substring(split + 1);
				if (name[0] == '@')
				{
					if (!headerOnly)
					{
						continue;
					}
					switch (name)
					{
						case "@Name":
							language.Name = value.Trim();
							break;
						case "@Native":
							language.Native = value.Trim();
							break;
						case "@Code":
							language.Code = value.Trim();
							break;
						default:
							Log.e("Unknown header " + name + " in " + language.File);
							break;
					}
				}
				else if (!headerOnly)
				{
					if (language.Texts.ContainsKey(name))
					{
						Log.e("Text " + name + " twice in " + language.File);
					}
					language.Texts[name] = value;
				}
			}
			return true;
		}

		/// <summary>
		/// Splits a text at each "|" that is not escaped; escapes are kept for Unescape.
		/// </summary>
		private static List<string> SplitList(string text)
		{
			List<string> items = new List<string>();
			StringBuilder item = new StringBuilder();
			for (int index = 0; index < text.Length; index++)
			{
				char c = text[index];
				if (c == '\\' && index + 1 < text.Length)
				{
					item.Append(c).Append(text[index + 1]);
					index++;
				}
				else if (c == '|')
				{
					items.Add(item.ToString());
					item.Clear();
				}
				else
				{
					item.Append(c);
				}
			}
			items.Add(item.ToString());
			return items;
		}

		/// <summary>
		/// Turns "\n", "\|" and "\\" into their characters.
		/// </summary>
		private static string Unescape(string text)
		{
			if (text.IndexOf('\\') < 0)
			{
				return text;
			}
			StringBuilder result = new StringBuilder(text.Length);
			for (int index = 0; index < text.Length; index++)
			{
				char c = text[index];
				if (c == '\\' && index + 1 < text.Length)
				{
					char next = text[index + 1];
					index++;
					if (next == 'n')
					{
						result.Append('\n');
					}
					else
					{
						result.Append(next);
					}
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}

		#endregion Implementation
	}
}
