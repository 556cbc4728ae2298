/*
 * Checks which shapes JsonDeserialize returns for each JSON kind, as the casts show: integers as
 * long, objects as Dictionary<string, object>, arrays of objects (even the empty "Friends") as
 * List<Dictionary<string, object>>, other arrays as List<object>, and null as null. It also checks
 * that the object and XML serializers round-trip.
 */
using System;
using System.Collections.Generic;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Unity.Serialization;
using Xunit;

namespace Velvetra.Device.Engine.Tests
{
    public class SerializationManagerTests
    {
        private readonly SerializationManager _serialization = new SerializationManager();

        [Fact]
        public void JsonComesBackInTheShapesTheServiceClientsCast()
        {
            Dictionary<string, object> reply = (Dictionary<string, object>)_serialization.JsonDeserialize(
                "{\"BookReturnCode\":0,\"Price\":1.5,\"Ok\":true,\"Message\":null,\"Books\":[{\"Volume\":1}],\"Friends\":[],\"VelvetraIdInfo\":{\"Name\":\"Ana\"},\"Tags\":[\"a\"]}");
            Assert.Equal(0L, Assert.IsType<long>(reply["BookReturnCode"]));
            Assert.Equal(1.5, Convert.ToDouble(reply["Price"]));
            // The boolean is read through its string form, so it must print as a value that
            // Convert.ToBoolean accepts.
            Assert.True(Convert.ToBoolean(reply["Ok"].ToString()));
            Assert.Null(reply["Message"]);
            Assert.Equal(1, Convert.ToInt32(((List<Dictionary<string, object>>)reply["Books"])[0]["Volume"]));
            Assert.Empty((List<Dictionary<string, object>>)reply["Friends"]);
            Assert.Equal("Ana", ((Dictionary<string, object>)reply["VelvetraIdInfo"])["Name"]);
            Assert.Equal("a", ((List<object>)reply["Tags"])[0]);
        }

        [Fact]
        public void TypedAndXmlFormsRoundTrip()
        {
            List<BackgroundQueueItem> queue = new List<BackgroundQueueItem>
            {
                new BackgroundQueueItem { Url = "u?queueTag=1", Parameters = new Dictionary<string, string> { { "a", "b" } }, BackgroundQueuePriority = BackgroundQueuePriority.High }
            };
            // A list of BackgroundQueueItem must come back with its parameter dictionary and its
            // enum priority intact.
            BackgroundQueueItem item = _serialization.DeserializeObject<List<BackgroundQueueItem>>(_serialization.SerializeObject(queue))[0];
            Assert.Equal("b", item.Parameters["a"]);
            Assert.Equal(BackgroundQueuePriority.High, item.BackgroundQueuePriority);

            // The '<' in the key and the '&' in the value must survive XML escaping.
            Dictionary<string, string> settings = _serialization.XmlDeserialize(_serialization.XmlSerialize(new Dictionary<string, string> { { "a<b", "x & y" } }));
            Assert.Equal("x & y", settings["a<b"]);
        }
    }
}
