/*
 * Names one repository location that a structured query covers, with flags for including
 * descendants and for excluding the location, all as XML attributes. The two bools have no
 * Specified flag. They are therefore always written, and a missing attribute reads back as false.
 */
using System.Xml.Serialization;

using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class RepositoryScope
    {
        private string repositoryNameField;

        /// <summary>
        /// A null path or name is omitted from the XML, while the flags below are written even at
        /// their default of false.
        /// </summary>
        private string locationPathField;

        private bool isDescendField;

        private bool isExcludedField;

        [XmlAttributeAttribute("repositoryName")]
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

        [XmlAttributeAttribute("locationPath")]
        public string LocationPath
        {
            get
            {
                return this.locationPathField;
            }
            set
            {
                this.locationPathField = value;
            }
        }

        [XmlAttributeAttribute("isDescend")]
        public bool IsDescend
        {
            get
            {
                return this.isDescendField;
            }
            set
            {
                this.isDescendField = value;
            }
        }

        [XmlAttributeAttribute("isExcluded")]
        public bool IsExcluded
        {
            get
            {
                return this.isExcludedField;
            }
            set
            {
                this.isExcludedField = value;
            }
        }
    }
}
