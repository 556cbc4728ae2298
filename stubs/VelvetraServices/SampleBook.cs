// Stand-in for the Velvetra book package host: the sample book of the Book folder (Pages.xml and the subtitles are text files
// there) served as Texts.zip and the packages NNN.unity3d, zips made at run time whose entries are named by the resource ids
// Pages.xml uses (blank PNG images, silent WAV sounds). Package 000 holds the common assets, package k the ids of page k-1.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace VelvetraServices
{
    public class SampleBook
    {
        readonly string _folder;
        readonly XElement[] _pages;
        readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        readonly Dictionary<(int, int), byte[]> _images = new Dictionary<(int, int), byte[]>();

        public SampleBook(string folder)
        {
            _folder = folder;
            _pages = XDocument.Load(Path.Combine(folder, "Pages.xml")).Root.Elements("Page").ToArray();
        }

        /// <summary>000 and one package per page (page n is bundle "{vol}/{n+1:000}").</summary>
        public int Packages
        {
            get { return _pages.Length + 1; }
        }

        /// <summary>A file under the book's PackageUrl (Texts.zip, NNN.unity3d), made once; null if there is no such file.</summary>
        public byte[] File(string name)
        {
            if (!_files.TryGetValue(name, out byte[] bytes))
                _files[name] = bytes = Make(name);
            return bytes;
        }

        byte[] Make(string name)
        {
            var entries = new Dictionary<string, byte[]>();
            if (name == "Texts.zip")
            {
                foreach (string file in new[] { "Pages.xml", "sub-enUS.txt", "sub-ptBR.txt" })
                    entries[file] = System.IO.File.ReadAllBytes(Path.Combine(_folder, file));
            }
            else if (name.Length == 11 && name.EndsWith(".unity3d") && int.TryParse(name.Substring(0, 3), out int k) && k < Packages)
            {
                if (k == 0)
                    Common(entries);
                else
                    Page(_pages[k - 1], entries);
            }
            else
                return null;
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (KeyValuePair<string, byte[]> entry in entries)
                    using (Stream s = archive.CreateEntry(entry.Key).Open())
                        s.Write(entry.Value, 0, entry.Value.Length);
            return zip.ToArray();
        }

        /// <summary>The book's music (it plays across pages) and the menu thumbnails 02-999-03-045-0NN of pages 1 to the last page.</summary>
        void Common(Dictionary<string, byte[]> entries)
        {
            foreach (XElement music in _pages.Elements("MusicResource"))
                entries[music.Value + ".wav"] = SilentWav(8);
            for (int i = 0; i < _pages.Length - 2; i++)
                entries["02-999-03-045-" + i.ToString("000") + ".png"] = Image(160, 100);
        }

        void Page(XElement page, Dictionary<string, byte[]> entries)
        {
            foreach (XElement background in page.Elements("Background").Concat(page.Elements("SliderBackground")))
                entries[background.Value + ".png"] = Image(1280, 800);
            foreach (string speech in page.Elements("SpeechResource").SelectMany(Ids))
                entries[speech + ".wav"] = SilentWav(5);
            foreach (XElement element in page.Element("Elements").Elements())
            {
                foreach (XElement sound in element.Descendants("SoundResource"))
                    entries[sound.Value + ".wav"] = SilentWav(1);
                byte[] image = Image((int)(double)element.Element("Width"), (int)(double)element.Element("Height"));
                foreach (XElement sprite in element.Element("Sprites").Elements())
                {
                    int count = (int?)sprite.Element("Count") ?? 0;
                    foreach (string id in sprite.Elements("Resource").Concat(sprite.Elements("ChangeResource")).SelectMany(Ids))
                        foreach (string frame in count > 1 ? Enumerable.Range(1, count).Select(i => id + "-" + i.ToString("000")) : new[] { id })
                            entries[frame + ".png"] = image;
                }
            }
        }

        /// <summary>The id of a resource element, or the id of each language when it has children (&lt;en-US&gt;, &lt;pt-BR&gt;).</summary>
        static IEnumerable<string> Ids(XElement resource)
        {
            return resource.HasElements ? resource.Elements().Select(e => e.Value) : new[] { resource.Value };
        }

        byte[] Image(int width, int height)
        {
            if (!_images.TryGetValue((width, height), out byte[] png))
                _images[(width, height)] = png = Png.Blank(width, height);
            return png;
        }

        /// <summary>Silence: 16-bit PCM mono, 8000 samples a second.</summary>
        static byte[] SilentWav(int seconds)
        {
            const int rate = 8000;
            int data = rate * 2 * seconds;
            var wav = new MemoryStream();
            var w = new BinaryWriter(wav);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + data);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(rate);
            w.Write(rate * 2);
            w.Write((short)2);
            w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(data);
            w.Write(new byte[data]);
            return wav.ToArray();
        }
    }
}
