// Stand-in for the JsonFx library's JsonFx.Json.JsonWriter: Serialize turns a value (dictionary,
// list, string, number, bool or null) into JSON text. Written on System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType());
        }
    }
}
