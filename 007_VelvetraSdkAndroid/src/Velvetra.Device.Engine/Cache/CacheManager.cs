using System.Collections.Generic;
using System.Text;
using Velvetra.Device.Engine.Criptography;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Serialization;

namespace Velvetra.Device.Engine.Cache
{
    /// <summary>
    /// Local cache of service replies, kept encrypted in one file.
    /// </summary>
    public class CacheManager
    {
        public const string FileName = "cache.evritro";

        private readonly IFileManager _file;
        private readonly ISerializationManager _serialization;
        private readonly ICryptographyManager _cryptography;
        private Dictionary<string, string> _entries = new Dictionary<string, string>();

        public CacheManager(IFileManager file, ISerializationManager serialization, ICryptographyManager cryptography)
        {
            _file = file;
            _serialization = serialization;
            _cryptography = cryptography;
        }

        public void Load()
        {
            _file.OnLoadFileCompleted += File_OnLoadFileCompleted;
            _file.LoadAsync(FileName);
        }

        private void File_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
            if (e.FileName != FileName)
                return;
            _file.OnLoadFileCompleted -= File_OnLoadFileCompleted;
            if (e.FileStream != null)
                _entries = _serialization.XmlDeserialize(_cryptography.DecryptString(Encoding.UTF8.GetString(e.FileStream)));
        }
    }
}
