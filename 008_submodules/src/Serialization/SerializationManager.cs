/*
 * Converts between text and objects for the other managers. JSON is parsed with System.Text.Json
 * into plain dictionaries, lists and primitives by walking the element tree, and it is serialized
 * by the value's runtime type. Settings dictionaries go to and from a flat XML form: item elements
 * under one root, with the key held in an attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Velvetra.Device.Engine.Serialization;

namespace Velvetra.Device.Engine.Unity.Serialization
{
    /// <summary>
    /// JSON as the service clients read it: objects as Dictionary&lt;string, object&gt;, arrays of objects as
    /// List&lt;Dictionary&lt;string, object&gt;&gt;, other arrays as List&lt;object&gt;, numbers as long or double.
    /// </summary>
    public class SerializationManager : ISerializationManager
    {
        public object JsonDeserialize(string jsonString)
        {
            using (JsonDocument document = JsonDocument.Parse(jsonString))
                return ToObject(document.RootElement);
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array:
                    List<object> items = element.EnumerateArray().Select(ToObject).ToList();
                    // An empty array passes All, so [] becomes an empty list of dictionaries,
                    // while [1, {}] stays a List<object>.
                    if (items.All(i => i is Dictionary<string, object>))
                        return items.Cast<Dictionary<string, object>>().ToList();
                    return items;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    // Whole numbers that fit in a long stay exact: 3 gives a long, while 3.5 and
                    // 1e20 give doubles.
                    return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                default:
                    // JSON null, and any kind not handled above, give null.
                    return null;
            }
        }

        public string JsonSerialize(object dictionary)
        {
            return SerializeObject(dictionary);
        }

        public T DeserializeObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json);
        }

        public string SerializeObject(object value)
        {
            // Serializing by the runtime type writes the members of derived types; a null value
            // writes "null".
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType());
        }

        public Dictionary<string, string> XmlDeserialize(string xmlString)
        {
            // An item with no key attribute gives a null key, and ToDictionary throws on it; a
            // repeated key also throws.
            return XElement.Parse(xmlString).Elements("item").ToDictionary(e => (string)e.Attribute("key"), e => e.Value);
        }

        public string XmlSerialize(Dictionary<string, string> dictionary)
        {
            // For example, a = "1" becomes a dictionary element holding one item element with key
            // "a" and text 1, indented by ToString.
            return new XElement("dictionary", dictionary.Select(p => new XElement("item", new XAttribute("key", p.Key), p.Value))).ToString();
        }
    }
}
