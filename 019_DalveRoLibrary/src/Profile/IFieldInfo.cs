/*
 * Describes a field's metadata: its names and type, whether it is hidden, required, read-only or
 * filterable, its default value and its choice options.
 */
using System.Collections.Generic;

namespace DalveRo.Library.Profile
{
    public interface IFieldInfo
    {
        string Name { get; }
        string DisplayName { get; }

        FieldType Type { get; }
        bool IsHidden { get; }
        bool IsRequired { get; }
        bool IsReadOnly { get; }
        bool IsFilterable { get; }

        string DefaultValue { get; }

        // for choice
        IEnumerable<string> Options { get; }
        bool IsChoiceType { get; }
    }
}
