using Velvetra.Device.Engine.Configuration;
using Velvetra.Device.Engine.Criptography;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Serialization;

namespace Velvetra.Device.Engine.Cache
{
    /// <summary>
    /// Local cache of service replies, kept encrypted in one file by a store like the settings'.
    /// </summary>
    public class CacheManager
    {
        /// <summary>
        /// This differs from the settings file name, so cache entries and settings never share a
        /// file.
        /// </summary>
        public const string FileName = "cache.evritro";

        private readonly ConfigurationManager _entries;

        public CacheManager(IFileManager file, ISerializationManager serialization, ICryptographyManager cryptography)
        {
            _entries = new ConfigurationManager(file, cryptography, serialization, FileName);
        }

        public void Load()
        {
            // Loading is asynchronous, so the entries are not available yet when this returns.
            _entries.LoadFromFile();
        }
    }
}
