// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json (parses and writes with System.Text.Json; objects are Dictionary<string,object>, arrays List<object>, numbers long or double).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>Returns Dictionary&lt;string,object&gt;, List&lt;object&gt;, string, long, double, bool or null; null if the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
					Write(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void Write(Utf8JsonWriter w, object obj)
		{
			if (obj == null)
				w.WriteNullValue();
			else if (obj is string)
				w.WriteStringValue((string)obj);
			else if (obj is bool)
				w.WriteBooleanValue((bool)obj);
			else if (obj is char)
				w.WriteStringValue(obj.ToString());
			else if (obj is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (obj is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)obj)
					Write(w, item);
				w.WriteEndArray();
			}
			else if (obj is float)
				WriteReal(w, (float)obj, true);
			else if (obj is double || obj is decimal)
				WriteReal(w, System.Convert.ToDouble(obj, CultureInfo.InvariantCulture), false);
			else if (obj is ulong)
				w.WriteNumberValue((ulong)obj);
			else if (obj is sbyte || obj is byte || obj is short || obj is ushort || obj is int || obj is uint || obj is long)
				w.WriteNumberValue(System.Convert.ToInt64(obj, CultureInfo.InvariantCulture));
			else
				w.WriteStringValue(obj.ToString());
		}

		// Not-a-number and the infinities have no JSON form; they are written as null.
		private static void WriteReal(Utf8JsonWriter w, double value, bool single)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				w.WriteNullValue();
			else if (single)
				w.WriteNumberValue((float)value);
			else
				w.WriteNumberValue(value);
		}
	}
}
