// Stand-in for the MiniJSON-style JSON class that the scripts use: tables are Hashtable, lists
// ArrayList, numbers double. The reading and writing are System.Text.Json's.
using System;
using System.Collections;
using System.IO;
using System.Text.Json;

public static class JSON
{
    public static object JsonDecode(string json, ref bool success)
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                success = true;
                return Decode(document.RootElement);
            }
        }
        catch (Exception e) when (e is JsonException || e is ArgumentNullException)
        {
            success = false;
            return null;
        }
    }

    static object Decode(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                    table[p.Name] = Decode(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(Decode(item));
                return list;
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    public static string JsonEncode(object json)
    {
        MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
        {
            Encode(writer, json);
        }
        return System.Text.Encoding.UTF8.GetString(stream.ToArray());
    }

    static void Encode(Utf8JsonWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else if (value is string s)
        {
            writer.WriteStringValue(s);
        }
        else if (value is bool b)
        {
            writer.WriteBooleanValue(b);
        }
        else if (value is float f)
        {
            writer.WriteNumberValue(f);
        }
        else if (value is IDictionary table)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in table)
            {
                writer.WritePropertyName(entry.Key.ToString());
                Encode(writer, entry.Value);
            }
            writer.WriteEndObject();
        }
        else if (value is IEnumerable list)
        {
            writer.WriteStartArray();
            foreach (object item in list)
                Encode(writer, item);
            writer.WriteEndArray();
        }
        else
        {
            writer.WriteNumberValue(Convert.ToDouble(value));
        }
    }
}
