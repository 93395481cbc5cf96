namespace DalveRo.Kit.Models;

/// <summary>
/// A named value of any type, such as a property update holding text or a token array.
/// </summary>
public sealed class KeyObject
{
    public KeyObject(string key, object value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; set; }

    public object Value { get; set; }
}
