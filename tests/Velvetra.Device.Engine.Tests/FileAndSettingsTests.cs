/*
 * Exercises FileManager, ConfigurationManager and CryptographyManager on the folder given by
 * TestData.Folder. Relative paths are written with backslashes, as in "1\\Config.txt", and the
 * asserts find them under the matching subfolders of the data path. Results arrive through events
 * such as OnLoadFileCompleted and OnDecompressFileCompleted; the asserts read the captured args
 * right after each call, which relies on the handler having run by then.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Velvetra.Device.Engine.Configuration;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Unity.Cryptography;
using Velvetra.Device.Engine.Unity.IO;
using Velvetra.Device.Engine.Unity.Serialization;
using Xunit;

namespace Velvetra.Device.Engine.Tests
{
    public class FileAndSettingsTests
    {
        /// <summary>
        /// Field initializers run in order, so the data path is set before _files is built on the
        /// next line.
        /// </summary>
        private readonly string _folder = TestData.Folder();
        private readonly FileManager _files = new FileManager("device", null, 4);

        [Fact]
        public void FilesAreSavedLoadedAndDeleted()
        {
            LoadFileArgs loaded = null;
            _files.OnLoadFileCompleted += (s, e) => loaded = e;
            _files.SaveAsync("1\\Config.txt", Encoding.UTF8.GetBytes("1;0"));
            _files.LoadAsync("1\\Config.txt");
            Assert.Equal("1;0", Encoding.UTF8.GetString(loaded.FileStream));
            _files.DeleteFile("1\\Config.txt");
            // Loading a deleted file raises the event with a null FileStream rather than throwing.
            _files.LoadAsync("1\\Config.txt");
            Assert.Null(loaded.FileStream);
        }

        [Fact]
        public void ABookZipIsDecompressedIntoItsFoldersAndAMissingOneFails()
        {
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                using (StreamWriter entry = new StreamWriter(archive.CreateEntry("Pages.xml").Open()))
                    entry.Write("<Pages/>");
                // The explicit directory entry and the nested "Sounds/en-US/sub.txt" check that
                // decompression recreates the folder tree.
                archive.CreateEntry("Sounds/");
                using (StreamWriter entry = new StreamWriter(archive.CreateEntry("Sounds/en-US/sub.txt").Open()))
                    entry.Write("1");
            }
            _files.SaveAsync("2\\Texts.zip", zip.ToArray());
            bool decompressed = false;
            _files.OnDecompressFileCompleted += (s, e) => decompressed = e.DecompressionOK;
            // Reads the zip saved as "2\\Texts.zip" and extracts it into folder "2" of the data
            // path, which is where the asserts look.
            _files.DecompressFile("Texts.zip", "2", "Content\\2");
            Assert.True(decompressed);
            Assert.Equal("<Pages/>", File.ReadAllText(Path.Combine(_folder, "2", "Pages.xml")));
            Assert.Equal("1", File.ReadAllText(Path.Combine(_folder, "2", "Sounds", "en-US", "sub.txt")));

            // A missing archive is reported through the same event with DecompressionOK false,
            // which overwrites the earlier true.
            _files.DecompressFile("Missing.zip", "2", "Content\\2");
            Assert.False(decompressed);
        }

        [Fact]
        public void OnlyCacheFilesOlderThanTheirDaysAreErased()
        {
            EvritroConstants.DaysToExpireCache = 7;
            string[] fresh = { Path.Combine(_folder, "cache-fresh"), Path.Combine(_folder, "fresh.cache") };
            string[] old = { Path.Combine(_folder, "cache-old"), Path.Combine(_folder, "old.cache") };
            foreach (string file in fresh)
                File.WriteAllText(file, "");
            foreach (string file in old)
            {
                File.WriteAllText(file, "");
                // The old files are dated 360 days back, far past the 7 days set above.
                File.SetCreationTime(file, DateTime.Now.AddDays(-360));
            }
            // After both calls, the two files created now still exist and the two old ones are
            // gone, so neither call removes a file that is younger than the cache age.
            _files.ClearCacheByDate();
            _files.EraseFilesInPath("*.cache");
            Assert.All(fresh, file => Assert.True(File.Exists(file)));
            Assert.All(old, file => Assert.False(File.Exists(file)));
        }

        [Fact]
        public void SettingsAreKeptEncryptedAcrossARestart()
        {
            CryptographyManager cryptography = new CryptographyManager();
            SerializationManager serialization = new SerializationManager();
            ConfigurationManager settings = new ConfigurationManager(_files, cryptography, serialization);
            settings.AddValue("language", "pt-BR");
            settings.SaveToFile();

            // A new FileManager and ConfigurationManager over the same folder act as a restart;
            // the same cryptography and serialization instances are passed in.
            ConfigurationManager restarted = new ConfigurationManager(new FileManager("device", null, 4), cryptography, serialization);
            bool loaded = false;
            restarted.OnLoadCompleted += (s, e) => loaded = true;
            restarted.LoadFromFile();
            Assert.True(loaded);
            Assert.Equal("pt-BR", restarted.GetValue("language").Value);
            // The settings file on disk must not contain the value as plain text.
            Assert.DoesNotContain("pt-BR", File.ReadAllText(Path.Combine(_folder, ConfigurationManager.FileName)));
        }

        [Fact]
        public void EncryptionRoundTrips()
        {
            CryptographyManager cryptography = new CryptographyManager();
            // The ciphertext must differ from the input, and DecryptString must restore it
            // exactly.
            string secret = cryptography.EncryptString("id,token,name");
            Assert.NotEqual("id,token,name", secret);
            Assert.Equal("id,token,name", cryptography.DecryptString(secret));
        }
    }
}
