// Stands in for Prime31's JSON helper: decoding is handed to System.Text.Json; objects become
// JsonObject, arrays List<object>, numbers double, true/false bool, null null.
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
    public class JsonObject : Dictionary<string, object>
    {
    }

    public static class Json
    {
        /// <summary>
        /// Returns null when the text is not JSON.
        /// </summary>
        public static object decode(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = ToObject(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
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
}
