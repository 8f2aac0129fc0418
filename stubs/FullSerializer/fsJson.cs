// Stand-in for the FullSerializer library: JSON text to fsData and back (System.Text.Json).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        /// <summary>Throws JsonException on malformed JSON.</summary>
        public static fsData Parse(string input)
        {
            using (JsonDocument document = JsonDocument.Parse(input))
            {
                return Convert(document.RootElement);
            }
        }

        private static fsData Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, fsData>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dict[property.Name] = Convert(property.Value);
                    }
                    return new fsData(dict);
                case JsonValueKind.Array:
                    var list = new List<fsData>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return new fsData(list);
                case JsonValueKind.String:
                    return new fsData(element.GetString());
                case JsonValueKind.Number:
                    long l;
                    return element.TryGetInt64(out l) ? new fsData(l) : new fsData(element.GetDouble());
                case JsonValueKind.True:
                    return new fsData(true);
                case JsonValueKind.False:
                    return new fsData(false);
                default:
                    return new fsData();
            }
        }
    }

    public static class fsJsonPrinter
    {
        private static readonly JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string CompressedJson(fsData data)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, data);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter writer, fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Object:
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, fsData> pair in data.AsDictionary)
                    {
                        writer.WritePropertyName(pair.Key);
                        Write(writer, pair.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case fsDataType.Array:
                    writer.WriteStartArray();
                    foreach (fsData item in data.AsList)
                    {
                        Write(writer, item);
                    }
                    writer.WriteEndArray();
                    break;
                case fsDataType.String:
                    writer.WriteStringValue(data.AsString);
                    break;
                case fsDataType.Int64:
                    writer.WriteNumberValue(data.AsInt64);
                    break;
                case fsDataType.Double:
                    // Utf8JsonWriter writes a whole double such as 2.0 as 2, which parses back as
                    // Int64, and it throws on NaN or infinity; FullSerializer's printer appends
                    // ".0" to whole doubles and writes NaN and Infinity as text.
                    writer.WriteNumberValue(data.AsDouble);
                    break;
                case fsDataType.Boolean:
                    writer.WriteBooleanValue(data.AsBool);
                    break;
                default:
                    writer.WriteNullValue();
                    break;
            }
        }
    }
}
