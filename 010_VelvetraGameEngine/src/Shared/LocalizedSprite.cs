using System.Collections.Generic;
using System.Linq;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// A sprite with its resources per language: it shows those of Controller.CurrentAppLanguage (else of the
    /// first language given), and a resource set in any language shows as the same entry of the current one.
    /// </summary>
    public class LocalizedSprite : Sprite
    {
        private readonly Dictionary<string, List<string>> _resources;

        public LocalizedSprite(Element parent) : this(new Dictionary<string, List<string>>(), parent)
        {
        }

        public LocalizedSprite(Dictionary<string, List<string>> resources, Element parent) : base(null, parent)
        {
            _resources = resources;
        }

        public override List<string> Resources
        {
            get
            {
                List<string> resources;
                var language = Controller.Instance.CurrentAppLanguage;
                // A null or unknown language falls back to the first language's list, then to an
                // empty one.
                return language != null && _resources.TryGetValue(language, out resources) ? resources
                    : _resources.Values.FirstOrDefault() ?? new List<string>();
            }
        }

        public override string CurrentResource
        {
            get
            {
                var set = base.CurrentResource;
                // The set resource keeps its index in whichever list holds it. With en [a, b] and
                // fr [c, d], setting d while en is current shows b. Null maps to index 0; a
                // resource in no list shows as set.
                var index = set == null ? 0 : _resources.Values.Select(r => r.IndexOf(set)).FirstOrDefault(i => i >= 0, -1);
                var resources = Resources;
                return index >= 0 && index < resources.Count ? resources[index] : set;
            }
            set { base.CurrentResource = value; }
        }

        public void AddResource(string language, string resource)
        {
            if (!_resources.ContainsKey(language))
            {
                _resources.Add(language, new List<string>());
            }
            // The order of adding gives each resource its index across languages.
            _resources[language].Add(resource);
        }
    }
}
