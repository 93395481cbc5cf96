/*
 * Defines one type in a schema: its name, label, description and parent name, its properties,
 * display sections for those properties, its relationships, and nested subtype definitions.
 * SubtypeInfos holds TypeInfo objects, so a type tree can nest to any depth inside one XML
 * document, while ParentName links upward only by name. Every list is created on first read, and
 * each one serializes through XmlSerializer as repeated child elements without a wrapper. Neither
 * constructor fills display sections or relationships; callers add those through the list getters
 * after construction.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class TypeInfo
    {
        /// <summary>
        /// Child types nested inside this element; nothing here keeps their ParentName in step with
        /// this type's Name.
        /// </summary>
        private List<TypeInfo> subtypeInfosField;
        private List<PropertyInfo> propertyInfosField;
        /// <summary>
        /// Like relationshipInfosField, this is set by no constructor and starts empty on first
        /// read.
        /// </summary>
        private List<PropertyDisplaySection> propertyDisplaySectionsField;
        private List<RelationshipInfo> relationshipInfosField;
        private string nameField;
        private string labelField;
        private string descriptionField;
        private string parentNameField;

        /// <summary>
        /// A null field, including one left null by a constructor, becomes an empty list that is
        /// stored, so later reads return that same list.
        /// </summary>
        [XmlElement("SubtypeInfos")]
        public List<TypeInfo> SubtypeInfos
        {
            get
            {
                if (subtypeInfosField == null)
                {
                    subtypeInfosField = new List<TypeInfo>();
                }
                return subtypeInfosField;
            }
            set
            {
                subtypeInfosField = value;
            }
        }

        [XmlElement("PropertyInfos")]
        public List<PropertyInfo> PropertyInfos
        {
            get
            {
                if (propertyInfosField == null)
                {
                    propertyInfosField = new List<PropertyInfo>();
                }
                return this.propertyInfosField;
            }
            set
            {
                this.propertyInfosField = value;
            }
        }

        [XmlElement("PropertyDisplaySections")]
        public List<PropertyDisplaySection> PropertyDisplaySections
        {
            get
            {
                if (propertyDisplaySectionsField == null)
                {
                    propertyDisplaySectionsField = new List<PropertyDisplaySection>();
                }
                return this.propertyDisplaySectionsField;
            }
            set
            {
                this.propertyDisplaySectionsField = value;
            }
        }

        [XmlElement("RelationshipInfos")]
        public List<RelationshipInfo> RelationshipInfos
        {
            get
            {
                if (relationshipInfosField == null)
                {
                    relationshipInfosField = new List<RelationshipInfo>();
                }
                return this.relationshipInfosField;
            }
            set
            {
                this.relationshipInfosField = value;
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

        /// <summary>
        /// Holds the parent type's name, not a reference, so finding the parent means matching this
        /// string against another TypeInfo's Name.
        /// </summary>
        [XmlAttribute("parentName")]
        public string ParentName
        {
            get
            {
                return this.parentNameField;
            }
            set
            {
                this.parentNameField = value;
            }
        }

        public TypeInfo()
        {
        }

        /// <summary>
        /// A null propertyInfos is accepted and replaced by an empty list on first read.
        /// </summary>
        public TypeInfo(string name, string label, string description, string parentName, List<PropertyInfo> propertyInfos)
        {
            this.Name = name;
            this.Label = label;
            this.Description = description;
            this.ParentName = parentName;
            this.PropertyInfos = propertyInfos;
        }

        /// <summary>
        /// Chains to the five-argument constructor for the shared values, then sets the subtypes,
        /// so both paths assign the properties the same way.
        /// </summary>
        public TypeInfo(string name, string label, string description, string parentName, List<PropertyInfo> propertyInfos, List<TypeInfo> subtypeInfos)
            : this(name, label, description, parentName, propertyInfos)
        {
            this.SubtypeInfos = subtypeInfos;
        }
    }
}
