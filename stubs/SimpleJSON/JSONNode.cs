// Replacement for SimpleJSON (not served by NuGet): JSON.Parse and JSONNode as the game uses them,
// on System.Text.Json. A missing key or index gives null.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON {
	public class JSONNode {
		readonly JsonNode node;
		JSONNode (JsonNode node) { this.node = node; }
		internal static JSONNode Wrap (JsonNode node) { return node == null ? null : new JSONNode(node); }

		public JSONNode this[string key] {
			get { JsonObject o = node as JsonObject; return o != null && o.ContainsKey(key) ? Wrap(o[key]) : null; }
		}
		public JSONNode this[int index] {
			get { JsonArray a = node as JsonArray; return a != null && index >= 0 && index < a.Count ? Wrap(a[index]) : null; }
		}
		public int Count {
			get { return node is JsonArray ? ((JsonArray)node).Count : (node is JsonObject ? ((JsonObject)node).Count : 0); }
		}
		public string Value {
			get { JsonValue v = node as JsonValue; return v == null ? node.ToJsonString() : (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()); }
		}
		public static explicit operator string (JSONNode d) { return d == null ? null : d.Value; }
	}

	public static class JSON {
		public static JSONNode Parse (string aJSON) { return JSONNode.Wrap(JsonNode.Parse(aJSON)); }
	}
}
