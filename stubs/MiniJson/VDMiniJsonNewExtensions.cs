// Replacement for the MiniJSON extension methods (outside code) that the scripts call; it hands the
// parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public static class VDMiniJsonNewExtensions
{
    /// <summary>JSON text as nested Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool; null for bad text.</summary>
    public static object dictionaryFromJson(this string json)
    {
        if (string.IsNullOrEmpty(json)) return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Convert(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Convert(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                return dict;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                long l;
                if (e.TryGetInt64(out l)) return l;
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
