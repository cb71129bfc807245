// Stand-in for the SimpleJSON library (NuGet does not serve it): the members that the game calls,
// handed on to System.Text.Json.Nodes. A missing key reads as null, false or 0.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) => new JSONNode(JsonNode.Parse(text));
	}

	public class JSONNode
	{
		protected readonly JsonNode node;

		internal JSONNode(JsonNode node)
		{
			this.node = node;
		}

		public JSONNode this[string key] => new JSONNode((node as JsonObject)?[key]);
		public JSONArray AsArray => new JSONArray(node);
		public bool AsBool => bool.TryParse(this, out bool value) && value;
		public int AsInt => int.TryParse(this, out int value) ? value : 0;
		public float AsFloat => float.TryParse(this, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;

		public static implicit operator string(JSONNode d) => d?.node is JsonValue value ? value.ToString() : null;

		public override string ToString() => node?.ToJsonString() ?? "null";
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(JsonNode node) : base(node)
		{
		}

		public int Count => (node as JsonArray)?.Count ?? 0;
		public JSONNode this[int index] => new JSONNode(((JsonArray)node)[index]);
	}
}
