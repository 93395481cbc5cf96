/*
 * Identifies a type inside a named repository, optionally with a policy id and policy state, and
 * is one of the two classes a ValueAssistRequest can carry. All four values are plain string
 * attributes under XmlSerializer, and a null one is left out of the XML.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class ValueAssistTypeIdentifier
    {
        private string repositoryNameField;
        private string typeNameField;
        private string policyIdField;
        private string policyStateField;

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

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build instances when reading XML.
        /// </summary>
        public ValueAssistTypeIdentifier()
        {
        }

        /// <summary>
        /// Two-part form: policy id and state stay null, so only repositoryName and typeName are
        /// written.
        /// </summary>
        public ValueAssistTypeIdentifier(string repositoryName, string typeName)
        {
            this.RepositoryName = repositoryName;
            this.TypeName = typeName;
        }

        /// <summary>
        /// Full form, with the same four values and the same repository-then-type order as the
        /// matching ValueAssistSnapshot constructor.
        /// </summary>
        public ValueAssistTypeIdentifier(string repositoryName, string typeName, string policyId, string policyState)
        {
            this.RepositoryName = repositoryName;
            this.TypeName = typeName;
            this.PolicyId = policyId;
            this.PolicyState = policyState;
        }
    }
}
