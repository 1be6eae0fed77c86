// Stand-in for SimpleJSON: the indexers, Value and string conversion that the scripts use, with
// the parsing handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonElement element;

		internal JSONNode(JsonElement element) { this.element = element; }

		public JSONNode this[string key]
		{
			get { return new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement value) ? value : default(JsonElement)); }
		}

		public JSONNode this[int index]
		{
			get { return new JSONNode(element.ValueKind == JsonValueKind.Array && index < element.GetArrayLength() ? element[index] : default(JsonElement)); }
		}

		/// <summary>A string's text, a number's or literal's JSON text, empty when missing.</summary>
		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.String: return element.GetString();
					case JsonValueKind.Undefined: return "";
					default: return element.GetRawText();
				}
			}
		}

		public static implicit operator string(JSONNode node) { return node.Value; }
	}

	public static class JSON
	{
		public static JSONNode Parse(string text) { return new JSONNode(JsonDocument.Parse(text).RootElement); }
	}
}
