using System.Collections.Generic;
using System.Linq;
using Velvetra.Device.Engine.Hardware;

namespace Velvetra.Device.Engine.Localization
{
    /// <summary>
    /// Holds strings per identifier, each as a map from language code to text. Lookup tries the
    /// device language, then en-US, then gives an empty string.
    /// </summary>
    public class LocalizationManager
    {
        public class Languages
        {
            // 1046;pt-BR
            public const string PTBR = "pt-BR";
            // 1033;English (United States)
            public const string ENUS = "en-US";
        }

        Dictionary<string, Dictionary<string, string>> _resourceCollection;

        public LocalizationManager()
        {
            _resourceCollection = new Dictionary<string, Dictionary<string, string>>();
        }

        /// <summary>
        /// Theres currently 2 available languages in the library. PTBR and ENUS.
        /// So you should use accordingly to the Languages class for adding keys and retrieving values.
        /// If the device language is not in the library for a key, english will be prompted.
        /// </summary>
        public void AddString(string identifier, Dictionary<string, string> resourceString)
        {
            // An existing identifier has its whole language map replaced, not merged, so every
            // language for it must be passed again.
            if (!_resourceCollection.ContainsKey(identifier))
            {
                _resourceCollection.Add(identifier, resourceString);
            }
            else
            {
                _resourceCollection[identifier] = resourceString;
            }
        }

        public string GetString(string identifier)
        {
            // If key is not present, return empty
            var localizedString = string.Empty;

            // The values can be localized or not, but the keys are always in english.
            if (_resourceCollection.ContainsKey(identifier))
            {
                // The device language must match a key exactly, as "pt-BR" does. Any other code
                // falls back to en-US. A null identifier makes ContainsKey throw
                // ArgumentNullException.
                if (_resourceCollection[identifier].ContainsKey(ManagerHelper.Hardware.DeviceLanguage))
                {
                    localizedString = _resourceCollection[identifier][ManagerHelper.Hardware.DeviceLanguage];
                }
                else if (_resourceCollection[identifier].ContainsKey(Languages.ENUS))
                {
                    // The defualt language is inglish.
                    localizedString = _resourceCollection[identifier].Where(n => n.Key == Languages.ENUS).First().Value;
                }
            }
            // return the localized string.
            return localizedString;
        }
    }
}
