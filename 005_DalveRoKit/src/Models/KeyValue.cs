namespace DalveRo.Kit.Models;

/// <summary>
/// A named text value; the value may be changed in place.
/// </summary>
public sealed class KeyValue
{
    public KeyValue(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; set; }

    public string Value { get; set; }

    public bool Match(string key) => Key == key;
}
