// Stands in for the SimpleJSON library: read-only JSON nodes over System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return new JSONNode(JsonNode.Parse(text));
        }
    }

    // A node; a missing key or index gives an empty node (Value "", AsInt 0).
    public class JSONNode
    {
        private readonly JsonNode node;

        public JSONNode(JsonNode node) { this.node = node; }

        public JSONNode this[string key]
        {
            get { return new JSONNode(node is JsonObject o && o.TryGetPropertyValue(key, out var v) ? v : null); }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (node is JsonArray a) return new JSONNode(index >= 0 && index < a.Count ? a[index] : null);
                if (node is JsonObject o && index >= 0 && index < o.Count) return new JSONNode(o.GetAt(index).Value);
                return new JSONNode(null);
            }
        }

        public int Count
        {
            get { return node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0; }
        }

        public string Value
        {
            get
            {
                if (node is JsonValue v)
                {
                    var e = v.GetValue<JsonElement>();
                    // A JSON null gives "" here, whereas SimpleJSON's null node gives the text
                    // null.
                    return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
                }
                return "";
            }
        }

        public int AsInt
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0; }
        }

        public float AsFloat
        {
            get { float f; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f; }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            if (node is JsonArray a) foreach (var c in a) yield return new JSONNode(c);
            else if (node is JsonObject o) foreach (var kv in o) yield return new JSONNode(kv.Value);
        }

        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }
    }
}
