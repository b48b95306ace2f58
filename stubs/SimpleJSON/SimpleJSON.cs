// Stand-in for SimpleJSON (JSON.Parse / JSONNode / JSONArray), wrapping System.Text.Json's JsonNode.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>
		/// Malformed text throws a JsonException from System.Text.Json, while SimpleJSON's own
		/// parser accepts much looser input without throwing.
		/// </summary>
		public static JSONNode Parse(string aJSON) {
			return JSONNode.Wrap(JsonNode.Parse(aJSON));
		}
	}

	public class JSONNode
	{
		protected readonly JsonNode mNode;

		protected JSONNode(JsonNode node) { mNode = node; }

		internal static JSONNode Wrap(JsonNode node) {
			return node is JsonArray a ? new JSONArray(a) : new JSONNode(node);
		}

		// A missing key or index gives a node whose string value is null and whose AsInt is 0.
		public JSONNode this[string aKey] {
			get { return Wrap(mNode is JsonObject o && o.TryGetPropertyValue(aKey, out var v) ? v : null); }
		}

		public JSONNode this[int aIndex] {
			get { return Wrap(mNode is JsonArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null); }
		}

		public int Count {
			get { return mNode is JsonArray a ? a.Count : mNode is JsonObject o ? o.Count : 0; }
		}

		public string Value {
			get {
				if (mNode is JsonValue v) return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
				return mNode == null ? null : string.Empty;
			}
		}

		public int AsInt {
			get {
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}

		public JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator string(JSONNode d) {
			return d == null ? null : d.Value;
		}

		public override string ToString() {
			return mNode == null ? "null" : mNode.ToJsonString();
		}
	}

	public class JSONArray : JSONNode
	{
		public JSONArray() : base(new JsonArray()) { }
		internal JSONArray(JsonArray a) : base(a) { }
	}
}
