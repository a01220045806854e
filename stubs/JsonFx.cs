// Stand-in for the JsonFx library, which is not served here: JsonWriter and JsonReader hand on to
// System.Text.Json, public fields included.
using System.Text.Json;

namespace JsonFx.Json {
    public static class JsonWriter {
        public static string Serialize(object value) => JsonSerializer.Serialize(value, JsonReader.options);
    }

    public static class JsonReader {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T Deserialize<T>(string value) => JsonSerializer.Deserialize<T>(value, options);
    }
}
