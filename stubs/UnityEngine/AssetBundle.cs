// Stand-in for UnityEngine.AssetBundle: a zip whose entries are named by resource id (images, .wav sounds, .txt/.xml text).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle
    {
        private readonly Dictionary<string, KeyValuePair<string, byte[]>> _entries = new Dictionary<string, KeyValuePair<string, byte[]>>();

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            AssetBundle bundle = new AssetBundle();
            using (ZipArchive zip = new ZipArchive(new MemoryStream(binary)))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    MemoryStream data = new MemoryStream();
                    using (Stream stream = entry.Open())
                        stream.CopyTo(data);
                    bundle._entries[Path.GetFileNameWithoutExtension(entry.Name)] = new KeyValuePair<string, byte[]>(Path.GetExtension(entry.Name).ToLowerInvariant(), data.ToArray());
                }
            }
            return new AssetBundleCreateRequest { assetBundle = bundle };
        }

        public bool Contains(string name)
        {
            return _entries.ContainsKey(name);
        }

        public object Load(string name)
        {
            // A name not in the bundle throws KeyNotFoundException here; Unity returns null.
            KeyValuePair<string, byte[]> entry = _entries[name];
            switch (entry.Key)
            {
                case ".wav":
                    return AudioClip.FromWav(name, entry.Value);
                case ".txt":
                case ".xml":
                    return new TextAsset { name = name, text = Encoding.UTF8.GetString(entry.Value) };
                default:
                    return Texture.FromImage(name, entry.Value);
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // The flag is ignored and only the entries are cleared, so objects already loaded stay
            // usable; Unity's Unload(true) destroys them.
            _entries.Clear();
        }
    }
}
