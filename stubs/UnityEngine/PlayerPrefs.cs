// Stand-in for UnityEngine's PlayerPrefs (ints, floats and strings kept in a JSON file in a folder the host sets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "playerprefs.json";

		private static readonly object sync = new object();
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private static string folder;
		private static bool loaded;

		// The folder holding the prefs file. Setting it loads that folder's file (empty if it has
		// none); null goes back to the default, a folder under the system temp dir.
		public static string Folder
		{
			get
			{
				lock (sync)
				{
					return folder ?? DefaultFolder;
				}
			}
			set
			{
				lock (sync)
				{
					folder = value;
					Load();
				}
			}
		}

		private static string DefaultFolder
		{
			get { return Path.Combine(Path.GetTempPath(), "UnityEngineStandIn", "PlayerPrefs"); }
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value = Get(key);
			return value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value = Get(key);
			return value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			object value = Get(key);
			return value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? string.Empty);
		}

		public static void DeleteKey(string key)
		{
			lock (sync)
			{
				EnsureLoaded();
				if (key != null && values.Remove(key))
				{
					Write();
				}
			}
		}

		public static void Save()
		{
			lock (sync)
			{
				EnsureLoaded();
				Write();
			}
		}

		private static object Get(string key)
		{
			lock (sync)
			{
				EnsureLoaded();
				object value;
				return key != null && values.TryGetValue(key, out value) ? value : null;
			}
		}

		// Every change is written through to the file at once.
		private static void Set(string key, object value)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			lock (sync)
			{
				EnsureLoaded();
				values[key] = value;
				// Unlike Unity, which keeps changes in memory until Save or quit, this stub
				// rewrites the file on every SetInt, SetFloat, SetString and successful DeleteKey.
				Write();
			}
		}

		private static void EnsureLoaded()
		{
			if (!loaded)
			{
				Load();
			}
		}

		private static string FilePath
		{
			get { return Path.Combine(folder ?? DefaultFolder, FileName); }
		}

		// File layout: {"ints":{k:n}, "floats":{k:x}, "strings":{k:"s"}}.
		private static void Load()
		{
			values.Clear();
			loaded = true;
			string path = FilePath;
			if (!File.Exists(path))
			{
				return;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					JsonElement root = doc.RootElement;
					JsonElement section;
					if (root.TryGetProperty("ints", out section))
					{
						foreach (JsonProperty p in section.EnumerateObject())
						{
							values[p.Name] = p.Value.GetInt32();
						}
					}
					if (root.TryGetProperty("floats", out section))
					{
						foreach (JsonProperty p in section.EnumerateObject())
						{
							values[p.Name] = p.Value.GetSingle();
						}
					}
					if (root.TryGetProperty("strings", out section))
					{
						foreach (JsonProperty p in section.EnumerateObject())
						{
							values[p.Name] = p.Value.GetString();
						}
					}
				}
			}
			catch (Exception e)
			{
				// A damaged file reads as empty prefs, as the engine does with unreadable storage.
				Console.WriteLine("Warning: PlayerPrefs file " + path + " could not be read: " + e.Message);
				values.Clear();
			}
		}

		private static void Write()
		{
			string dir = folder ?? DefaultFolder;
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, FileName);
			string temp = path + ".tmp";
			using (FileStream stream = new FileStream(temp, FileMode.Create, FileAccess.Write))
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				writer.WriteStartObject();
				writer.WriteStartObject("ints");
				foreach (KeyValuePair<string, object> pair in values)
				{
					if (pair.Value is int)
					{
						writer.WriteNumber(pair.Key, (int)pair.Value);
					}
				}
				writer.WriteEndObject();
				writer.WriteStartObject("floats");
				foreach (KeyValuePair<string, object> pair in values)
				{
					if (pair.Value is float)
					{
						writer.WriteNumber(pair.Key, (float)pair.Value);
					}
				}
				writer.WriteEndObject();
				writer.WriteStartObject("strings");
				foreach (KeyValuePair<string, object> pair in values)
				{
					if (pair.Value is string)
					{
						writer.WriteString(pair.Key, (string)pair.Value);
					}
				}
				writer.WriteEndObject();
				writer.WriteEndObject();
			}
			File.Move(temp, path, true);
		}
	}
}
