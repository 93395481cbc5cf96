namespace DalveRo.SP.Module.Operation.Model
{
    /// <summary>
    /// The resource id pool is used to store the resource id between open operations and save operations
    /// </summary>
    internal sealed class ResourceIdPool : StringPairPool
    {
        /// <summary>
        /// Unlike the base, an empty or null value is kept and stored as an empty string, so a key
        /// can be recorded without a resource id.
        /// </summary>
        public override void Add(string key, string value)
        {
            if (fInUse && !string.IsNullOrEmpty(key))
                fPool[key] = value ?? string.Empty;
        }

        public override string Find(string key)
        {
            // Ignores the in-use flag and returns null, not empty, for an unknown key; a null key
            // throws from the dictionary.
            return fPool.ContainsKey(key)
                ? fPool[key]
                : null;
        }
    }
}
