/*
 * Turns JSON text into nested plain objects by parsing with System.Text.Json and walking the
 * elements recursively. JsonDecode disposes the document on return, which works because Decode
 * copies every value out into strings, numbers and fully built lists and dictionaries.
 */
using System.Linq;
using System.Text.Json;

namespace Tools
{
    /// <summary>
    /// Decodes JSON into plain objects: Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long,
    /// double, bool or null. Text that is not JSON gives null.
    /// </summary>
    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            // Null text returns null here instead of reaching Parse.
            if (json == null) return null;
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    return Decode(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(x => x.Name, x => Decode(x.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(Decode).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    // Whole numbers in long range stay long, so 42 gives 42L, while 1.5 or 1e30
                    // fall back to double.
                    return element.TryGetInt64(out var number) ? number : (object) element.GetDouble();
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
