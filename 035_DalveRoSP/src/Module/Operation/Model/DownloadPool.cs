using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.SP.Module.Operation.Model
{
    /// <summary>
    /// Maps a string key to a string value, but only between Start and Reset; outside that window
    /// Add does nothing and Find returns empty.
    /// </summary>
    internal class StringPairPool
    {
        protected StringPairPool()
        {
        }

        public virtual void Add(string key, string value)
        {
            // Null or empty keys and values are dropped silently, so Find can never return an
            // empty value that was stored on purpose.
            if (!fInUse || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
                return;

            // A duplicate key overwrites the earlier value rather than throwing.
            fPool[key] = value;
        }

        public virtual string Find(string key)
        {
            string value;
            // Empty string stands for both "not in use" and "not found", so callers cannot tell
            // the two apart.
            return !fInUse || !fPool.TryGetValue(key, out value)
                ? string.Empty
                : value;
        }

        public void Reset()
        {
            fInUse = false;
            fPool.Clear();
        }

        public void Start()
        {
            // Start also clears, so entries from an earlier session never leak into a new one.
            fPool.Clear();
            fInUse = true;
        }

        protected bool fInUse;
        protected readonly IDictionary<string, string> fPool = new Dictionary<string, string>();
    }

    /// <summary>
    /// The Download pool is used to store files to be downloaded from the Document library based on a unique file id.
    /// </summary>
    internal sealed class DownloadPool : StringPairPool
    {
        public DownloadPool()
        {
        }
    }
}
