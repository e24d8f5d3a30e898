// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int/float/string values kept in GAME_SAVE_DIR/PlayerPrefs.json, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// 値は int / float / string のどれか（一つのキーに一つの型）
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_File;

		sealed class Stored
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		internal static void Load(string dir)
		{
			s_File = Path.Combine(dir, "PlayerPrefs.json");
			s_Values.Clear();
			if (!File.Exists(s_File))
			{
				return;
			}
			var stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(s_File));
			foreach (var kv in stored.ints)
			{
				s_Values[kv.Key] = kv.Value;
			}
			foreach (var kv in stored.floats)
			{
				s_Values[kv.Key] = kv.Value;
			}
			foreach (var kv in stored.strings)
			{
				s_Values[kv.Key] = kv.Value;
			}
		}

		public static void Save()
		{
			// Before Load has set the file, values are kept only in memory and never written,
			// unlike Unity, which always persists them.
			if (s_File == null)
			{
				return;
			}
			var stored = new Stored();
			foreach (var kv in s_Values)
			{
				switch (kv.Value)
				{
				case int i:
					stored.ints[kv.Key] = i;
					break;
				case float f:
					stored.floats[kv.Key] = f;
					break;
				default:
					stored.strings[kv.Key] = (string)kv.Value;
					break;
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			File.WriteAllText(s_File, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		static void Set(string key, object value)
		{
			s_Values[key] = value;
			// Every change rewrites the whole file at once, whereas Unity writes to disk only on
			// Save or when the application quits.
			Save();
		}

		static T Get<T>(string key, T defaultValue) => s_Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);
		public static int GetInt(string key) => Get(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);

		public static void SetFloat(string key, float value) => Set(key, value);
		public static float GetFloat(string key) => Get(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);

		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static string GetString(string key) => Get(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

		public static bool HasKey(string key) => s_Values.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			if (s_Values.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			s_Values.Clear();
			Save();
		}
	}
}
