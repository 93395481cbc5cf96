using System;
using System.Xml;
using System.Xml.Serialization;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Metadata;


namespace DalveRo.SPO.Domain.Fields
{
    /// <summary>  Представляет сведения о поле.  </summary>
    [XmlRoot(ElementName = "Field")]
    public class QueryField : IQueryField, IEquatable<QueryField>
    {
        /// <summary>  Внутренне имя.  </summary>
        [XmlAttribute("InternalName")]
        public string InternalName { get; set; }

        /// <summary>  Отображаемое имя.  </summary>
        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }

        /// <summary>  Имя поля для отображения.  </summary>
        [XmlIgnore]
        public string Name => DisplayName == "FileLeafRef" ? "Name" : DisplayName;

        /// <summary>  Имя поля, полученное из внутреннего/отображаемого имени.  </summary>
        [XmlIgnore]
        public string FieldName => Name.HasValue() ? Name : InternalName;

        /// <summary>  Тип поля.  </summary>
        [XmlAttribute("Type")]
        public FieldType FieldType { get; set; }

        /// <summary>
        /// Fields compare equal when their internal names match exactly, case included; display
        /// name and type are ignored, so two entries for one field with different display names
        /// count as the same field.
        /// </summary>
        public bool Equals(QueryField other)
            => InternalName == other?.InternalName;

        public override bool Equals(object obj) => Equals(obj as QueryField);

        /// <summary>
        /// Hashes only the internal name to stay consistent with Equals; a null internal name
        /// hashes to 0.
        /// </summary>
        public override int GetHashCode() => InternalName?.GetHashCode() ?? 0;
    }
}
