using System.Collections.Generic;

namespace DalveRo.Library.Profile.Core
{
    /// <summary>
    /// One field of a profile. The Mark and Set methods return the field itself, so a profile
    /// builder can chain them after AddField.
    /// </summary>
    public sealed class FieldInfo : IFieldInfo
    {
        /// <summary>
        /// Without a display name the field shows its name.
        /// </summary>
        public FieldInfo(string name, FieldType type, string displayName = null)
        {
            Name = name;
            Type = type;
            DisplayName = displayName ?? name;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }

        public FieldType Type { get; private set; }
        public bool IsHidden { get; private set; }
        public bool IsRequired { get; private set; }
        public bool IsReadOnly { get; private set; }
        public bool IsFilterable { get; private set; }

        public string DefaultValue { get; private set; }

        public IEnumerable<string> Options
        {
            get { return new string[0]; }
        }

        public bool IsChoiceType
        {
            get { return Type == FieldType.Choice || Type == FieldType.MultiChoice; }
        }

        public FieldInfo MarkHidden(bool isHidden)
        {
            IsHidden = isHidden;
            return this;
        }

        public FieldInfo MarkRequired(bool isRequired)
        {
            IsRequired = isRequired;
            return this;
        }

        public FieldInfo MarkReadOnly(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            return this;
        }

        public FieldInfo MarkFilterable(bool isFilterable)
        {
            IsFilterable = isFilterable;
            return this;
        }

        public FieldInfo SetDefault(string defaultValue)
        {
            DefaultValue = defaultValue;
            return this;
        }
    }
}
