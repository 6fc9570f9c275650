// Stands in for Unity's PlayerPrefs: a plain key/value text file (env PLAYERPREFS_FILE, else
// PlayerPrefs.txt in the current directory), written on every change so it lasts across runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// A line each: type (s or i), key, value, tab-separated; \ tab CR LF escaped.
		static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();	// key -> type + value
		static string s_File;

		static string FilePath => Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string f && f.Length > 0 ? f : "PlayerPrefs.txt");

		// Read again whenever the file to use has changed.
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_File == FilePath)
					return s_Values;
				s_File = FilePath;
				s_Values.Clear();
				foreach (string line in File.Exists(s_File) ? File.ReadAllLines(s_File, Encoding.UTF8) : new string[0])
				{
					string[] p = line.Split('\t');
					if (p.Length == 3 && p[0].Length == 1)
						s_Values[Unescape(p[1])] = p[0] + Unescape(p[2]);
				}
				return s_Values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static string GetString(string key) => Get(key, 's') ?? "";
		public static int GetInt(string key) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
		public static void SetString(string key, string value) => Set(key, 's', value ?? "");
		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> p in Values)
				text.Append(p.Value[0]).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.Substring(1))).Append('\n');
			File.WriteAllText(s_File, text.ToString(), new UTF8Encoding(false));
		}

		// A value stored as another type reads as missing, as in Unity.
		static string Get(string key, char type) => Values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

		static void Set(string key, char type, string value)
		{
			Values[key] = type + value;
			Save();
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}
	}
}
