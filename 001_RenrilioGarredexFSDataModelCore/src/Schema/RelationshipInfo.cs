/*
 * Describes a link between a current type and a target type, each with a role, plus a degree and
 * the properties the link itself carries, in a shape XmlSerializer can read and write. Scalar
 * values map to attributes on the element, while the property list is flattened into repeated
 * PropertyInfos child elements with no wrapper element. The degree follows the serializer's
 * Specified convention through the degreeSpecified flag, which decides whether the degree
 * attribute is written and is set when the attribute is read. Neither constructor sets that flag;
 * only reading Degree or assigning degreeSpecified changes it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class RelationshipInfo
    {
        /// <summary>
        /// Backing list; it stays null until PropertyInfos is first read or assigned.
        /// </summary>
        private List<PropertyInfo> propertyInfosField;
        private string nameField;
        private string labelField;
        private string descriptionField;
        private string currentTypeField;
        private string currentTypeRoleField;
        private string targetTypeField;
        private string targetTypeRoleField;
        private RelationshipDegree degreeField;
        private bool degreeFieldSpecified;

        /// <summary>
        /// XmlElement on a list makes each item its own PropertyInfos element instead of nesting
        /// them under one wrapper. The getter creates and stores an empty list on first read, so
        /// callers can add items without a null check, even after a constructor was passed null.
        /// </summary>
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

        [XmlAttribute("currentType")]
        public string CurrentType
        {
            get
            {
                return this.currentTypeField;
            }
            set
            {
                this.currentTypeField = value;
            }
        }

        [XmlAttribute("currentTypeRole")]
        public string CurrentTypeRole
        {
            get
            {
                return this.currentTypeRoleField;
            }
            set
            {
                this.currentTypeRoleField = value;
            }
        }

        [XmlAttribute("targetType")]
        public string TargetType
        {
            get
            {
                return this.targetTypeField;
            }
            set
            {
                this.targetTypeField = value;
            }
        }

        [XmlAttribute("targetTypeRole")]
        public string TargetTypeRole
        {
            get
            {
                return this.targetTypeRoleField;
            }
            set
            {
                this.targetTypeRoleField = value;
            }
        }

        /// <summary>
        /// Reading this property, not writing it, sets degreeSpecified to true, so once any code
        /// reads Degree the attribute counts as present from then on. Assigning Degree alone leaves
        /// the flag as it was.
        /// </summary>
        [XmlAttribute("degree")]
        public RelationshipDegree Degree
        {
            get
            {
                this.degreeSpecified = true;
                return this.degreeField;
            }
            set
            {
                this.degreeField = value;
            }
        }

        /// <summary>
        /// The Specified suffix makes XmlSerializer pair this flag with Degree: while it is false
        /// the degree attribute is left out on write. XmlIgnore keeps the flag itself out of the
        /// XML.
        /// </summary>
        [XmlIgnore]
        public bool degreeSpecified
        {
            get
            {
                return this.degreeFieldSpecified;
            }
            set
            {
                this.degreeFieldSpecified = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances while reading XML.
        /// </summary>
        public RelationshipInfo()
        {
        }

        /// <summary>
        /// Assigns through the property setters, so a null propertyInfos is replaced by an empty
        /// list on first read; degreeSpecified is not touched here.
        /// </summary>
        public RelationshipInfo(string name, string label, string description, string currentType, string currentTypeRole, string targetType, string targetTypeRole, RelationshipDegree degree, List<PropertyInfo> propertyInfos)
        {
            this.Name = name;
            this.Label = label;
            this.Description = description;
            this.CurrentType = currentType;
            this.CurrentTypeRole = currentTypeRole;
            this.TargetType = targetType;
            this.TargetTypeRole = targetTypeRole;
            this.Degree = degree;
            this.PropertyInfos = propertyInfos;
        }
    }
}
