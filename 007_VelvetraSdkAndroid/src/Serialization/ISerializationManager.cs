using System;
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Serialization
{
    /// <summary>
    /// Interface that represent the capability of convert a string in a dictionary, or a dictionary in a string
    /// </summary>
    public interface ISerializationManager
    {
        /// <summary>
        /// Returns an untyped Object, while DeserializeObject gives the caller's own type.
        /// </summary>
        Object JsonDeserialize(string jsonString);


        string JsonSerialize(Object dictionary);
        T DeserializeObject<T>(string json);
        string SerializeObject(Object value);

        /// <summary>
        /// The XML pair works only with flat dictionaries that map strings to strings.
        /// </summary>
        Dictionary<string, string> XmlDeserialize(string xmlString);
        string XmlSerialize(Dictionary<string, string> dictionary);
    }
}
