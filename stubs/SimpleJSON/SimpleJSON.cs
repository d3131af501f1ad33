// Stand-in for the SimpleJSON library: JSON.Parse, JSONNode and JSONObject over
// System.Text.Json. A missing key or index gives an empty node (Value "", AsInt 0), and a node
// compared with a number compares its value.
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

    public class JSONNode
    {
        internal readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(node is JsonArray a && index >= 0 && index < a.Count ? a[index] : null); }
        }

        public JSONNode this[string key]
        {
            // A missing key gives a node wrapping null, which is not equal to null under reference
            // comparison, unlike SimpleJSON, whose placeholder node for a missing key compares
            // equal to null.
            get { return new JSONNode(node is JsonObject o && o.TryGetPropertyValue(key, out JsonNode v) ? v : null); }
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
                    JsonElement e = v.GetValue<JsonElement>();
                    return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                }
                return node == null ? "" : node.ToJsonString();
            }
        }

        double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }

        public int AsInt { get { return (int)AsDouble; } }

        public bool AsBool
        {
            get
            {
                string v = Value;
                return v == "true" || (v != "false" && AsDouble != 0.0);
            }
        }

        public static bool operator ==(JSONNode a, int b)
        {
            return !ReferenceEquals(a, null) && a.node is JsonValue && a.AsDouble == b;
        }

        public static bool operator !=(JSONNode a, int b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return node == null ? "null" : node.ToJsonString();
        }
    }

    public class JSONObject : JSONNode
    {
        public JSONObject() : base(new JsonObject())
        {
        }

        public void Add(string key, string value)
        {
            ((JsonObject)node)[key] = value;
        }

        public void Add(string key, int value)
        {
            ((JsonObject)node)[key] = value;
        }
    }
}
