// Stand-in for the SimpleJSON library: JSON.Parse, JSONNode and JSONObject, with only the members
// that the game calls. Parsing hands on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.From(JsonNode.Parse(text));
        }
    }

    public class JSONNode
    {
        protected JsonNode node;

        internal static JSONNode From(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }
            return node is JsonObject ? new JSONObject((JsonObject)node) : new JSONNode { node = node };
        }

        public virtual JSONNode this[string key]
        {
            get { return node is JsonObject obj && obj.TryGetPropertyValue(key, out var value) ? From(value) : null; }
        }

        public IEnumerable<string> Keys
        {
            get { return node is JsonObject obj ? obj.Select(p => p.Key).ToList() : new List<string>(); }
        }

        public string Value
        {
            get { return node is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : node?.ToJsonString(); }
        }

        public static implicit operator string(JSONNode node)
        {
            return node?.Value;
        }

        public static implicit operator JSONNode(string value)
        {
            return new JSONNode { node = JsonValue.Create(value) };
        }

        public override string ToString()
        {
            return node.ToJsonString();
        }
    }

    public class JSONObject : JSONNode
    {
        public JSONObject() : this(new JsonObject()) { }

        internal JSONObject(JsonObject obj)
        {
            node = obj;
        }

        public void Add(string key, JSONNode value)
        {
            ((JsonObject)node)[key] = value == null ? null : JsonNode.Parse(value.ToString());
        }
    }
}
