// Stand-in for SimpleJSON's JSONNode: parsing and lookups hand on to System.Text.Json. A missing
// key gives an empty node whose Value is "", as SimpleJSON's does.
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		private readonly JsonElement? element;

		private JSONNode(JsonElement? element) { this.element = element; }

		public static JSONNode Parse(string aJSON)
		{
			using (var document = JsonDocument.Parse(aJSON))
				return new JSONNode(document.RootElement.Clone());
		}

		public JSONNode this[string aKey]
		{
			get
			{
				if (element.HasValue && element.Value.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(aKey, out var child))
					return new JSONNode(child);
				return new JSONNode(null);
			}
		}

		public string Value
		{
			get
			{
				if (!element.HasValue)
					return "";
				var e = element.Value;
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
			}
		}
	}
}
