// Stand-in for the Unity engine's PlayerPrefs (UnityEngine); not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Kept in <Application.persistentDataPath>/PlayerPrefs.txt, one "type<TAB>key<TAB>value" a line
	// (type i or f; tab, newline and backslash escaped). Read on first use and again whenever
	// persistentDataPath changes; written through on every change.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";

		struct Entry
		{
			public char type;
			public string value;
		}

		static Dictionary<string, Entry> entries;
		static string loadedFrom;

		public static int GetInt(string key, int defaultValue)
		{
			Entry e;
			int v;
			if (Prefs().TryGetValue(key, out e) && e.type == 'i'
				&& int.TryParse(e.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
				return v;
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue)
		{
			Entry e;
			float v;
			if (Prefs().TryGetValue(key, out e) && e.type == 'f'
				&& float.TryParse(e.value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
				return v;
			return defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static bool HasKey(string key)
		{
			return key != null && Prefs().ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (key != null && Prefs().Remove(key))
				Write();
		}

		// Every change is already on disk; this writes the file once more.
		public static void Save()
		{
			Prefs();
			Write();
		}

		// Drops what was read, so the next call reads the file again, as a new launch does.
		internal static void Reload()
		{
			entries = null;
		}

		static void Set(string key, char type, string value)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			Prefs()[key] = new Entry { type = type, value = value };
			Write();
		}

		static string FilePath(string folder)
		{
			return Path.Combine(folder, FileName);
		}

		// The entries of the current folder, read from its file when the folder changed.
		static Dictionary<string, Entry> Prefs()
		{
			string folder = Application.persistentDataPath;
			if (entries != null && loadedFrom == folder)
				return entries;
			entries = new Dictionary<string, Entry>();
			loadedFrom = folder;
			string path = FilePath(folder);
			if (!File.Exists(path))
				return entries;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1)
					continue;
				entries[Unescape(parts[1])] = new Entry { type = parts[0][0], value = Unescape(parts[2]) };
			}
			return entries;
		}

		// Through a temporary file, so a crash never leaves half a file.
		static void Write()
		{
			Directory.CreateDirectory(loadedFrom);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, Entry> kv in entries)
			{
				sb.Append(kv.Value.type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
			}
			string path = FilePath(loadedFrom);
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, path, true);
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0)
				return s;
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
