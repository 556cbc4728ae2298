// Stand-in for UnityEngine.Resources: a sound saved under the app's Resources folder (<persistentDataPath>/Resources),
// else a silent clip for "Sounds/...", a font for "Fonts/..." and a blank texture for other paths, named by the path's last part;
// null for a path that names a URL (nothing that the app ships).
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static object Load(string path)
        {
            if (path.Contains("://"))
                return null;
            string name = path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            string saved = Path.Combine(Application.persistentDataPath, "Resources", path + ".wav");
            if (path.StartsWith("Sounds/") && File.Exists(saved))
                return AudioClip.FromWav(name, File.ReadAllBytes(saved));
            if (path.StartsWith("Sounds/"))
                return new AudioClip { name = name, frequency = 44100, samples = 44100, channels = 1 };
            if (path.StartsWith("Fonts/"))
                return new Font { name = name };
            return new Texture { name = name };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
