/*
 * Keeps string settings in memory and moves them to and from one file. Saving serializes the
 * dictionary to XML, encrypts that text and writes its UTF-8 bytes. Loading asks the file manager
 * for the file and, when the completion event for that name arrives, reverses those steps and
 * merges the stored pairs into memory. Loading is asynchronous, so values read before
 * OnLoadCompleted fires are only those added in memory. Every read builds new ConfigurationModel
 * objects, so changing a returned model does not change the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvetra.Device.Engine.Criptography;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Serialization;

namespace Velvetra.Device.Engine.Configuration
{
    /// <summary>
    /// Settings store: string keys and values, saved encrypted in one file (config.evritro, or the file given).
    /// </summary>
    public class ConfigurationManager : IConfigurationManager
    {
        public delegate void LoadCompleted(object sender, EventArgs e);

        public const string FileName = "config.evritro";

        private readonly IFileManager _file;
        private readonly ICryptographyManager _cryptography;
        private readonly ISerializationManager _serialization;
        private readonly string _fileName;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public event LoadCompleted OnLoadCompleted;

        public ConfigurationManager(IFileManager file, ICryptographyManager cryptography, ISerializationManager serialization)
            : this(file, cryptography, serialization, FileName)
        {
        }

        public ConfigurationManager(IFileManager file, ICryptographyManager cryptography, ISerializationManager serialization, string fileName)
        {
            _file = file;
            _cryptography = cryptography;
            _serialization = serialization;
            _fileName = fileName;
        }

        public void AddValues(List<ConfigurationModel> values)
        {
            foreach (ConfigurationModel model in values)
                AddValue(model.Key, model.Value);
        }

        public void AddValue(string key, string value)
        {
            // Indexer assignment, so a repeated key overwrites its old value instead of throwing.
            _values[key] = value;
        }

        public ConfigurationModel GetValue(string key)
        {
            string value;
            // A missing key gives null rather than a model with an empty value.
            if (!_values.TryGetValue(key, out value))
                return null;
            return new ConfigurationModel { Key = key, Value = value };
        }

        public List<ConfigurationModel> GetAllValues()
        {
            return _values.Select(v => new ConfigurationModel { Key = v.Key, Value = v.Value }).ToList();
        }

        public void SaveToFile()
        {
            string text = _cryptography.EncryptString(_serialization.XmlSerialize(_values));
            // The write is started and not waited for, so this method can return before the file
            // is written.
            _file.SaveAsync(_fileName, Encoding.UTF8.GetBytes(text));
        }

        public void LoadFromFile()
        {
            // The handler is attached before the load is started so that the completion is not
            // missed; it detaches itself once its own file answers.
            _file.OnLoadFileCompleted += File_OnLoadFileCompleted;
            _file.LoadAsync(_fileName);
        }

        private void File_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
            // The file manager's event is shared by every file it loads, so completions for other
            // file names are ignored and the handler stays attached.
            if (e.FileName != _fileName)
                return;
            _file.OnLoadFileCompleted -= File_OnLoadFileCompleted;

            // With no stream the values in memory are left as they are, and completion is still
            // signalled.
            if (e.FileStream != null)
            {
                Dictionary<string, string> values = _serialization.XmlDeserialize(_cryptography.DecryptString(Encoding.UTF8.GetString(e.FileStream)));
                foreach (KeyValuePair<string, string> value in values)
                    _values[value.Key] = value.Value;
            }

            if (OnLoadCompleted != null)
                OnLoadCompleted(this, EventArgs.Empty);
        }
    }
}
