using System.Collections.Generic;

namespace Velvetra.Device.Engine.Content
{
    /// <summary>
    /// A named set of resources (resource id to its loaded object, null until loaded).
    /// </summary>
    public class Bundle
    {
        public string Name { get; set; }
        /// <summary>
        /// Set in the constructor, so it starts as an empty dictionary rather than null.
        /// </summary>
        public Dictionary<string, object> Content { get; set; }

        public Bundle()
        {
            Content = new Dictionary<string, object>();
        }
    }
}
