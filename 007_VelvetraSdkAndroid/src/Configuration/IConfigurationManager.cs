/*
 * Declares a key/value configuration store held as ConfigurationModel entries, with SaveToFile and
 * LoadFromFile to persist and restore it.
 */
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Configuration
{
    public interface IConfigurationManager
    {
        void AddValues(List<ConfigurationModel> values);
        void AddValue(string key, string value);
        ConfigurationModel GetValue(string key);
        List<ConfigurationModel> GetAllValues();
        void SaveToFile();
        void LoadFromFile();
    }
}
