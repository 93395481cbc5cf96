/*
 * Name/value pair with an optional attached object, built from a string, int or Guid name.
 */
using System;

namespace DalveRo.Kit.Models;

public sealed class NamedValue
{
    public NamedValue()
    {
    }

    /// <summary>
    /// The id becomes the name through its decimal string.
    /// </summary>
    public NamedValue(int id, string? value = null) : this(id.ToString(), value)
    {
    }

    public NamedValue(Guid guid, string? value = null) : this(guid.ToString(), value)
    {
    }

    public NamedValue(string name, string? value = null)
    {
        (Name, Value) = (name, value);
    }

    public NamedValue Clone()
    {
        // Copies are shallow: the clone shares the same Data object.
        return new NamedValue
        {
            Name = Name,
            Value = Value,
            Data = Data
        };
    }

    /// <summary>
    /// Private setter fixes Name after construction; the parameterless constructor leaves it null.
    /// </summary>
    public string Name { get; private set; } = null!;
    public string? Value { get; set; }
    public object? Data { get; set; }

    public bool Match(string name)
    {
        // String equality here is ordinal and case-sensitive.
        return Name == name;
    }

    public bool Has(string? value)
    {
        return Value == value;
    }

    public override string ToString()
    {
        return $"{Name} = {Value}";
    }
}
