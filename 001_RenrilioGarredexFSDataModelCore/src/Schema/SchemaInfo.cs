/*
 * Names a schema and carries the TypeInfo entries it defines. XmlSerializer writes name, label and
 * description as attributes and each type as a repeated TypeInfos element. The type list is
 * created lazily, so reading it never returns null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class SchemaInfo
    {
        private List<TypeInfo> typeInfosField;
        private string nameField;
        private string labelField;
        private string descriptionField;

        /// <summary>
        /// The getter creates and stores an empty list when none was set, so items a caller adds to
        /// it stay on this instance.
        /// </summary>
        [XmlElement("TypeInfos")]
        public List<TypeInfo> TypeInfos
        {
            get
            {
                if (typeInfosField == null)
                {
                    typeInfosField = new List<TypeInfo>();
                }
                return this.typeInfosField;
            }
            set
            {
                this.typeInfosField = value;
            }
        }

        [XmlAttribute("name")]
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

        [XmlAttribute("label")]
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

        [XmlAttribute("description")]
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

        public SchemaInfo()
        {
        }

        /// <summary>
        /// Writes typeInfos straight to the field. A null argument leaves the lazy getter to supply
        /// an empty list, and a non-null list is the same object the caller holds.
        /// </summary>
        public SchemaInfo(string name, string label, string description, List<TypeInfo> typeInfos)
        {
            this.Name = name;
            this.Label = label;
            this.Description = description;
            this.typeInfosField = typeInfos;
        }
    }
}
