// Stand-in for GeckoFX's GeckoPreferences (the engine's preference store): a plain name/value table.
using System.Collections.Generic;

namespace Gecko
{
    public sealed class GeckoPreferences
    {
        private readonly Dictionary<string, object> fValues = new Dictionary<string, object>();

        public static GeckoPreferences User { get; } = new GeckoPreferences();

        public object this[string name]
        {
            get { return fValues.TryGetValue(name, out var value) ? value : null; }
            set { fValues[name] = value; }
        }
    }
}
