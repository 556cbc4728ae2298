/*
 * Persists music and sound settings as one "music;sound" UTF-8 text in Config.txt through the
 * engine's asynchronous file manager. LoadConfig subscribes a one-shot completion handler, starts
 * the load, and returns whatever text is already cached, or "1;1" when none is cached. The handler
 * unsubscribes itself and caches the file contents for later calls.
 */
using Velvetra.Game.Engine.Shared;
using System.IO;
using System.Text;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class UserPreferences : Element
    {
        private const string FILE_STRING = "Config.txt";

        private string _configuration;
        private MemoryStream _stream;
        private StreamReader _reader;
        private UTF8Encoding _encoder;

        public UserPreferences()
        {
            _encoder = new UTF8Encoding();
        }

        public void SavingConfig(int music, int sound)
        {
            // Example: music 1 and sound 0 give "1;0". The same string is cached, so LoadConfig
            // can return it without a read.
            _configuration = music + ";" + sound;

            Device.Engine.ManagerHelper.File.SaveAsync(FILE_STRING, _encoder.GetBytes(_configuration.ToCharArray()));
        }

        public string LoadConfig()
        {
            Device.Engine.ManagerHelper.File.OnLoadFileCompleted += new Device.Engine.IO.LoadFileCompleted(_fileManager_OnLoadFileCompleted);

            Device.Engine.ManagerHelper.File.LoadAsync(FILE_STRING);

            if (!string.IsNullOrEmpty(_configuration))
                return _configuration;
            else
                return "1;1";
        }

        private void _fileManager_OnLoadFileCompleted(object sender, Device.Engine.IO.LoadFileArgs e)
        {
            Device.Engine.ManagerHelper.File.OnLoadFileCompleted -= _fileManager_OnLoadFileCompleted;
            if (e.FileStream != null)
            {

                _stream = new MemoryStream(e.FileStream);

                _reader = new StreamReader(_stream);

                _configuration = _reader.ReadToEnd();
            }
        }

    }

}
