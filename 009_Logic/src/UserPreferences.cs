/*
 * Persists music and sound settings as the text "music;sound" in Config.txt through
 * ManagerHelper.File. SavingConfig encodes and saves that text. LoadConfig registers a one-shot
 * completion handler, starts the load, and returns the cached text, or "1;1" when nothing is
 * cached.
 */
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.IO;
using Velvetra.Game.Engine.Shared;
using System.IO;
using System.Text;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class UserPreferences : Element
    {
        private const string FILE_STRING = @"Config.txt";
        string _configuration;

        MemoryStream _stream;
        StreamReader _reader;
        UTF8Encoding _encoder;

        public UserPreferences()
        {
            _encoder = new UTF8Encoding();
        }


        /// <summary>
        /// Music 0 and sound 1 are saved as "0;1"; the text is also cached for later LoadConfig
        /// calls.
        /// </summary>
        public void SavingConfig(int music, int sound)
        {
           _configuration = music + ";" + sound;
           ManagerHelper.File.SaveAsync(UserPreferences.FILE_STRING, _encoder.GetBytes(_configuration.ToCharArray()));
        }

        public string LoadConfig()
        {
            ManagerHelper.File.OnLoadFileCompleted += new LoadFileCompleted(_fileManager_OnLoadFileCompleted);
            ManagerHelper.File.LoadAsync(UserPreferences.FILE_STRING);

            // _configuration is set only by SavingConfig and the completion handler, so this
            // returns whatever they stored by the time LoadAsync returns.
            if (!string.IsNullOrEmpty(_configuration))
                return _configuration;
            else
                return "1;1";

        }

        void _fileManager_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
            // The handler removes itself, so each LoadConfig registration runs it at most once.
            ManagerHelper.File.OnLoadFileCompleted -= _fileManager_OnLoadFileCompleted;
            // A null FileStream leaves the cached text unchanged.
            if (e.FileStream != null)
            {
                _stream = new MemoryStream(e.FileStream);
                _reader = new StreamReader(_stream);
                _configuration = _reader.ReadToEnd();
            }
        }
        
    }
}
