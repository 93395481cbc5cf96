/*
 * Describes one property of a schema. It holds a name, label, description and help text, a data
 * type, and flags for array, searchable, dynamic, not-null, required, read-only and hidden. It
 * also holds a length, a format pattern, lists of default values, allowed search conditions,
 * value-map entries and dependencies, an optional value-assist element and a default condition.
 * Lists and ValueAssist are child elements, and scalars are attributes. The two long constructors
 * assign through the property setters in the same order, and the longer one adds only
 * FormatPattern. DataType and DefaultCondition are paired with Specified flags, but the getters
 * raise those flags rather than the setters, so reading either value changes object state.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Renrilio.Garredex.FS.DataModel.Core.Query;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlTypeAttribute(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class PropertyInfo
    {
        private List<string> defaultValuesField;

        private List<Condition> searchOperationsField;

        private ValueAssist valueAssistField;

        private List<ValueInfo> valueMapField;

        private List<string> dependenciesField;

        private string nameField;

        private string labelField;

        private string descriptionField;

        private DataType dataTypeField;

        private bool dataTypeFieldSpecified;

        private bool isArrayField;

        private bool isSearchableField;

        private bool isDynamicField;

        private int lengthField;

        private bool isNotNullField;

        private bool isRequiredField;

        private bool isReadOnlyField;

        private bool isHiddenField;

        private string helpTextField;

        private string formatPatternField;

        private Condition mDefaultConditionField;

        private bool mDefaultConditionFieldSpecified;

        /// <summary>
        /// XmlSerializer uses this constructor. It leaves every list null until its getter first
        /// runs, and every flag false.
        /// </summary>
        public PropertyInfo() { }

        /// <summary>
        /// Assigns thirteen values; FormatPattern, DefaultCondition, ValueAssist and the lists stay
        /// at their defaults. Assigning DataType here does not mark it as specified, since the
        /// setter leaves that flag alone.
        /// </summary>
        public PropertyInfo(string name, string label, string description, DataType dataType, bool array, bool searchable, bool dynamic, int length, bool notNull, bool required, bool readOnly, bool hidden, string helpText)
        {
            this.Name = name;
            this.Label = label;
            this.Description = description;
            this.DataType = dataType;
            this.IsArray = array;
            this.IsSearchable = searchable;
            this.IsDynamic = dynamic;
            this.Length = length;
            this.IsNotNull = notNull;
            this.IsRequired = required;
            this.IsReadOnly = readOnly;
            this.IsHidden = hidden;
            this.HelpText = helpText;
        }

        /// <summary>
        /// Makes the same assignments as the thirteen-argument constructor, followed by
        /// FormatPattern.
        /// </summary>
        public PropertyInfo(string name, string label, string description, DataType dataType, bool array, bool searchable, bool dynamic, int length, bool notNull, bool required, bool readOnly, bool hidden, string helpText, string formatPattern)
        {
            this.Name = name;
            this.Label = label;
            this.Description = description;
            this.DataType = dataType;
            this.IsArray = array;
            this.IsSearchable = searchable;
            this.IsDynamic = dynamic;
            this.Length = length;
            this.IsNotNull = notNull;
            this.IsRequired = required;
            this.IsReadOnly = readOnly;
            this.IsHidden = hidden;
            this.HelpText = helpText;
            this.FormatPattern = formatPattern;
        }

        /// <summary>
        /// Like the other three lists, this one is created empty on the first read, so the getter
        /// never returns null. Each item is a repeated DefaultValues element.
        /// </summary>
        [XmlElementAttribute("DefaultValues")]
        public List<string> DefaultValues
        {
            get
            {
                if ((this.defaultValuesField == null))
                {
                    this.defaultValuesField = new List<string>();
                }
                return this.defaultValuesField;
            }
            set
            {
                this.defaultValuesField = value;
            }
        }

        /// <summary>
        /// Holds the conditions offered for searching this property. Duplicates are kept, since a
        /// List does no de-duplication.
        /// </summary>
        [XmlElementAttribute("SearchOperations")]
        public List<Condition> SearchOperations
        {
            get
            {
                if ((this.searchOperationsField == null))
                {
                    this.searchOperationsField = new List<Condition>();
                }
                return this.searchOperationsField;
            }
            set
            {
                this.searchOperationsField = value;
            }
        }

        /// <summary>
        /// ValueAssist is not created lazily, so it is null until assigned, and the element is then
        /// omitted.
        /// </summary>
        [XmlElementAttribute("ValueAssist")]
        public ValueAssist ValueAssist
        {
            get
            {
                return this.valueAssistField;
            }
            set
            {
                this.valueAssistField = value;
            }
        }

        /// <summary>
        /// Order is kept through serialization, so entries come back in the order they were added.
        /// </summary>
        [XmlElementAttribute("ValueMap")]
        public List<ValueInfo> ValueMap
        {
            get
            {
                if ((this.valueMapField == null))
                {
                    this.valueMapField = new List<ValueInfo>();
                }
                return this.valueMapField;
            }
            set
            {
                this.valueMapField = value;
            }
        }

        [XmlElementAttribute("Dependencies")]
        public List<string> Dependencies
        {
            get
            {
                if ((this.dependenciesField == null))
                {
                    this.dependenciesField = new List<string>();
                }
                return this.dependenciesField;
            }
            set
            {
                this.dependenciesField = value;
            }
        }

        /// <summary>
        /// Name is not checked for null or uniqueness, so two PropertyInfo objects may share a
        /// name.
        /// </summary>
        [XmlAttributeAttribute("name")]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttributeAttribute("label")]
        public string Label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                this.labelField = value;
            }
        }

        [XmlAttributeAttribute("description")]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        /// <summary>
        /// The getter, not the setter, sets dataTypeSpecified to true before returning. Any read,
        /// whether by caller code or by the serializer, marks the value as present, while a value
        /// that has only been assigned stays unmarked until its first read.
        /// </summary>
        [XmlAttributeAttribute("dataType")]
        public DataType DataType
        {
            get
            {
                this.dataTypeSpecified = true;
                return this.dataTypeField;
            }
            set
            {
                this.dataTypeField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML. It can be cleared by hand, but the next read
        /// of DataType sets it again.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool dataTypeSpecified
        {
            get
            {
                return this.dataTypeFieldSpecified;
            }
            set
            {
                this.dataTypeFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute("isArray")]
        public bool IsArray
        {
            get
            {
                return this.isArrayField;
            }
            set
            {
                this.isArrayField = value;
            }
        }

        [XmlAttributeAttribute("isSearchable")]
        public bool IsSearchable
        {
            get
            {
                return this.isSearchableField;
            }
            set
            {
                this.isSearchableField = value;
            }
        }

        [XmlAttributeAttribute("isDynamic")]
        public bool IsDynamic
        {
            get
            {
                return this.isDynamicField;
            }
            set
            {
                this.isDynamicField = value;
            }
        }

        /// <summary>
        /// Length has no Specified flag, so 0 is written and read like any other value. Nothing
        /// here rejects a negative length.
        /// </summary>
        [XmlAttributeAttribute("length")]
        public int Length
        {
            get
            {
                return this.lengthField;
            }
            set
            {
                this.lengthField = value;
            }
        }

        /// <summary>
        /// IsNotNull and IsRequired are separate, independent flags; no code here derives one from
        /// the other.
        /// </summary>
        [XmlAttributeAttribute("isNotNull")]
        public bool IsNotNull
        {
            get
            {
                return this.isNotNullField;
            }
            set
            {
                this.isNotNullField = value;
            }
        }

        [XmlAttributeAttribute("isRequired")]
        public bool IsRequired
        {
            get
            {
                return this.isRequiredField;
            }
            set
            {
                this.isRequiredField = value;
            }
        }

        [XmlAttributeAttribute("isReadOnly")]
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnlyField;
            }
            set
            {
                this.isReadOnlyField = value;
            }
        }

        [XmlAttributeAttribute("isHidden")]
        public bool IsHidden
        {
            get
            {
                return this.isHiddenField;
            }
            set
            {
                this.isHiddenField = value;
            }
        }

        [XmlAttributeAttribute("helpText")]
        public string HelpText
        {
            get
            {
                return this.helpTextField;
            }
            set
            {
                this.helpTextField = value;
            }
        }

        /// <summary>
        /// This value is set only by the fourteen-argument constructor or by direct assignment.
        /// Left null, it is omitted from the XML.
        /// </summary>
        [XmlAttributeAttribute("formatPattern")]
        public string FormatPattern
        {
            get
            {
                return this.formatPatternField;
            }
            set
            {
                this.formatPatternField = value;
            }
        }

        /// <summary>
        /// Written as the mDefaultCondition attribute, so Condition is serialized as text. As with
        /// DataType, the getter raises the flag, so reading a value that was never set marks it as
        /// specified and returns the type's default.
        /// </summary>
        [XmlAttributeAttribute("mDefaultCondition")]
        public Condition DefaultCondition
        {
            get
            {
                this.mDefaultConditionSpecified = true;
                return this.mDefaultConditionField;
            }
            set
            {
                this.mDefaultConditionField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML. Its name carries the m prefix of the attribute
        /// name rather than the DefaultCondition property name.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool mDefaultConditionSpecified
        {
            get
            {
                return this.mDefaultConditionFieldSpecified;
            }
            set
            {
                this.mDefaultConditionFieldSpecified = value;
            }
        }
    }
}
