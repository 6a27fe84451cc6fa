// Stand-in for SimpleJSON (plug-in not available here): nodes over System.Text.Json's parsed elements.
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		/// <summary>The root node of the text; null when the text is empty. Malformed text throws.</summary>
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
				return null;
			using (JsonDocument doc = JsonDocument.Parse(text, options))
				return new JSONNode(doc.RootElement.Clone());
		}
	}

	/// <summary>A value; a missing key or position gives a missing node whose text is "".</summary>
	public class JSONNode
	{
		readonly JsonElement element;
		readonly bool missing;

		JSONNode()
		{
			missing = true;
		}

		internal JSONNode(JsonElement element)
		{
			this.element = element;
		}

		/// <summary>
		/// Read-only here: there is no way to assign a key, unlike SimpleJSON, whose indexers also
		/// set values and add missing keys.
		/// </summary>
		public JSONNode this[string key]
		{
			get
			{
				if (!missing && element.ValueKind == JsonValueKind.Object && key != null && element.TryGetProperty(key, out JsonElement child))
					return new JSONNode(child);
				return new JSONNode();
			}
		}

		public JSONNode this[int index]
		{
			get
			{
				if (!missing && index >= 0)
				{
					if (element.ValueKind == JsonValueKind.Array && index < element.GetArrayLength())
						return new JSONNode(element[index]);
					if (element.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty p in element.EnumerateObject())
							if (index-- == 0)
								return new JSONNode(p.Value);
				}
				return new JSONNode();
			}
		}

		/// <summary>A string unquoted, a number or literal as written, "" for a missing node or a container.</summary>
		public string Value
		{
			get
			{
				if (missing)
					return "";
				switch (element.ValueKind)
				{
					case JsonValueKind.String: return element.GetString();
					case JsonValueKind.Object:
					case JsonValueKind.Array: return "";
					default: return element.GetRawText();
				}
			}
		}

		/// <summary>JSON text: strings quoted and escaped; "" for a missing node.</summary>
		public override string ToString()
		{
			if (missing)
				return "";
			StringBuilder sb = new StringBuilder();
			Write(element, sb);
			return sb.ToString();
		}

		static void Write(JsonElement e, StringBuilder sb)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String:
					Quote(e.GetString(), sb);
					break;
				case JsonValueKind.Object:
					sb.Append('{');
					bool first = true;
					foreach (JsonProperty p in e.EnumerateObject())
					{
						if (!first)
							sb.Append(',');
						first = false;
						Quote(p.Name, sb);
						sb.Append(':');
						Write(p.Value, sb);
					}
					sb.Append('}');
					break;
				case JsonValueKind.Array:
					sb.Append('[');
					int i = 0;
					foreach (JsonElement item in e.EnumerateArray())
					{
						if (i++ > 0)
							sb.Append(',');
						Write(item, sb);
					}
					sb.Append(']');
					break;
				default:
					sb.Append(e.GetRawText());
					break;
			}
		}

		static void Quote(string s, StringBuilder sb)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		public static implicit operator string(JSONNode node)
		{
			return node is null ? null : node.Value;
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? null : new JSONNode(JsonSerializer.SerializeToElement(s));
		}

		/// <summary>A missing node equals null.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			// A JSON null literal is a present node here, so it does not equal null, unlike
			// SimpleJSON, where a JSONNull node compares equal to null just as a missing key does.
			bool aNull = a is null || a.missing;
			bool bNull = b is null || (b is JSONNode n && n.missing);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
