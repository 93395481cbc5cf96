/*
 * Describes a type in a named repository, with optional policy id and policy state strings and a
 * list of PropertyInfo entries, bound to XML by XmlSerializer. The two constructors cover
 * different uses. One fills the property list and leaves the policy values null; the other fills
 * the policy values and leaves the list to be created empty on first read. Scalars serialize as
 * attributes and the properties as repeated PropertyInfos elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class ValueAssistSnapshot
    {
        /// <summary>
        /// Null until PropertyInfos is first read or assigned.
        /// </summary>
        private List<PropertyInfo> propertyInfosField;
        private string typeNameField;
        private string repositoryNameField;
        /// <summary>
        /// Set only by the four-argument constructor or the setters; a null string produces no
        /// attribute in the XML.
        /// </summary>
        private string policyIdField;
        private string policyStateField;

        /// <summary>
        /// Reading never returns null; an empty list is stored on first access, so additions
        /// persist on this instance.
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

        [XmlAttribute("typeName")]
        public string TypeName
        {
            get
            {
                return this.typeNameField;
            }
            set
            {
                this.typeNameField = value;
            }
        }

        [XmlAttribute("repositoryName")]
        public string RepositoryName
        {
            get
            {
                return this.repositoryNameField;
            }
            set
            {
                this.repositoryNameField = value;
            }
        }

        [XmlAttribute("policyId")]
        public string PolicyId
        {
            get
            {
                return this.policyIdField;
            }
            set
            {
                this.policyIdField = value;
            }
        }

        [XmlAttribute("policyState")]
        public string PolicyState
        {
            get
            {
                return this.policyStateField;
            }
            set
            {
                this.policyStateField = value;
            }
        }

        public ValueAssistSnapshot()
        {
        }

        /// <summary>
        /// The parameters come in repository-then-type order, the reverse of the field
        /// declarations; both are strings, so swapped arguments still compile.
        /// </summary>
        public ValueAssistSnapshot(string repositoryName, string typeName, List<PropertyInfo> propertyInfos)
        {
            this.RepositoryName = repositoryName;
            this.TypeName = typeName;
            this.PropertyInfos = propertyInfos;
        }

        /// <summary>
        /// Leaves PropertyInfos unset, so it reads as an empty list.
        /// </summary>
        public ValueAssistSnapshot(string repositoryName, string typeName, string policyId, string policyState)
        {
            this.RepositoryName = repositoryName;
            this.TypeName = typeName;
            this.PolicyId = policyId;
            this.PolicyState = policyState;
        }
    }
}
