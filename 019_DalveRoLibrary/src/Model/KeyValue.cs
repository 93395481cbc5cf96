namespace DalveRo.Library.Model
{
    /// <summary>
    /// A key with the text that belongs to it, such as a search plan's id and its name.
    /// </summary>
    public sealed class KeyValue
    {
        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public string Value { get; private set; }
    }
}
