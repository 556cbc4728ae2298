/*
 * One setting's key and value, copied out of or into the store.
 */
namespace Velvetra.Device.Engine.Configuration
{
    public class ConfigurationModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
