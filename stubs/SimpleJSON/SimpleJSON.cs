// Stand-in for SimpleJSON (vendor library, absent): the members the game calls, over System.Text.Json's JsonDocument.
// As in SimpleJSON, a missing key or index gives an empty node (Value "", AsInt 0, Count 0, AsArray empty, string cast null);
// text that is not JSON parses to null.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            try
            {
                using var doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
                return new JSONNode(doc.RootElement.Clone());
            }
            catch (JsonException) { return null; }
        }
    }

    public class JSONNode
    {
        readonly JsonElement e;
        internal JSONNode(JsonElement element) { e = element; }
        bool Missing => e.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null;

        public JSONNode this[string aKey] =>
            new(e.ValueKind == JsonValueKind.Object && e.TryGetProperty(aKey, out var v) ? v : default);
        public JSONNode this[int aIndex] =>
            new(e.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < e.GetArrayLength() ? e[aIndex] : default);

        public int Count => e.ValueKind switch
        {
            JsonValueKind.Array => e.GetArrayLength(),
            JsonValueKind.Object => e.EnumerateObject().Count(),
            _ => 0
        };

        public string Value => e.ValueKind switch
        {
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => e.GetRawText(),
            _ => ""
        };

        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : (int)AsDouble;
        // As SimpleJSON: "true"/"false", otherwise true for any non-empty value.
        public bool AsBool => bool.TryParse(Value, out var b) ? b : Value.Length > 0;
        public JSONArray AsArray => Missing || e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : null;

        public static implicit operator string(JSONNode d) => d == null || d.Missing ? null : d.Value;
        public override string ToString() => Missing ? "" : e.GetRawText();
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element) { }
    }
}
