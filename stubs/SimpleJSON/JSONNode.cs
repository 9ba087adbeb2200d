// Stand-in for the SimpleJSON library's JSON.Parse and JSONNode (parsed with System.Text.Json into plain nodes; a missing key or index gives a node whose value is null).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		private static readonly JsonDocumentOptions options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
				return JSONNode.From(doc.RootElement);
		}
	}

	public class JSONNode
	{
		private enum Kind { Missing, Null, Bool, Number, String, Array, Object }

		private static readonly JSONNode missing = new JSONNode(Kind.Missing, null);

		private readonly Kind kind;
		// The plain value of a string, number or bool node ("true"/"false"); null otherwise.
		private readonly string value;
		private readonly List<JSONNode> items;
		private readonly List<KeyValuePair<string, JSONNode>> members;

		private JSONNode(Kind kind, string value)
		{
			this.kind = kind;
			this.value = value;
			if (kind == Kind.Array)
				items = new List<JSONNode>();
			else if (kind == Kind.Object)
				members = new List<KeyValuePair<string, JSONNode>>();
		}

		// Copies the data out of the document, so nothing refers to it once it is disposed.
		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONNode obj = new JSONNode(Kind.Object, null);
					foreach (JsonProperty p in e.EnumerateObject())
						obj.members.Add(new KeyValuePair<string, JSONNode>(p.Name, From(p.Value)));
					return obj;
				case JsonValueKind.Array:
					JSONNode arr = new JSONNode(Kind.Array, null);
					foreach (JsonElement item in e.EnumerateArray())
						arr.items.Add(From(item));
					return arr;
				case JsonValueKind.String:
					return new JSONNode(Kind.String, e.GetString());
				case JsonValueKind.Number:
					return new JSONNode(Kind.Number, e.GetRawText());
				case JsonValueKind.True:
					return new JSONNode(Kind.Bool, "true");
				case JsonValueKind.False:
					return new JSONNode(Kind.Bool, "false");
				default:
					return new JSONNode(Kind.Null, null);
			}
		}

		/// <summary>The member with this key (the last one if repeated), or a missing node.</summary>
		public JSONNode this[string aKey]
		{
			get
			{
				if (kind == Kind.Object)
					for (int i = members.Count - 1; i >= 0; i--)
						if (members[i].Key == aKey)
							return members[i].Value;
				return missing;
			}
		}

		/// <summary>The array element at this index, or a missing node.</summary>
		public JSONNode this[int aIndex]
		{
			get
			{
				if (kind == Kind.Array && aIndex >= 0 && aIndex < items.Count)
					return items[aIndex];
				return missing;
			}
		}

		public int AsInt
		{
			get
			{
				double d;
				if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return (int)d;
				return 0;
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return ReferenceEquals(d, null) ? null : d.value;
		}

		/// <summary>The node as JSON text (a string node is quoted; a missing node gives "null").</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		private void Write(StringBuilder sb)
		{
			switch (kind)
			{
				case Kind.String:
					sb.Append(JsonSerializer.Serialize(value));
					break;
				case Kind.Number:
				case Kind.Bool:
					sb.Append(value);
					break;
				case Kind.Array:
					sb.Append('[');
					for (int i = 0; i < items.Count; i++)
					{
						if (i > 0)
							sb.Append(',');
						items[i].Write(sb);
					}
					sb.Append(']');
					break;
				case Kind.Object:
					sb.Append('{');
					for (int i = 0; i < members.Count; i++)
					{
						if (i > 0)
							sb.Append(',');
						sb.Append(JsonSerializer.Serialize(members[i].Key)).Append(':');
						members[i].Value.Write(sb);
					}
					sb.Append('}');
					break;
				default:
					sb.Append("null");
					break;
			}
		}
	}
}
