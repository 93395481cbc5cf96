/*
 * Holds one repository object for XML serialization: an identity, a type attribute, a property
 * set, and lists of contents and relationships. Properties, Contents and Relationships create an
 * empty instance the first time they are read while unset, so callers can add to them at once.
 * Identity and Type have no default and stay null until assigned. The constructors chain from the
 * fullest to the empty one, and each one sets one more member.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    /// <summary>
    /// One repository object on the wire: its identity, type, properties, contents and relationships.
    /// The list and set getters create empty ones on first read.
    /// </summary>
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class DataObject
    {
        private ObjectIdentity identityField;
        private PropertySet propertiesField;
        private List<Content.Content> contentsField;
        private List<Relationship> relationshipsField;
        private string typeField;

        [XmlElement("Identity")]
        public ObjectIdentity Identity
        {
            get
            {
                return this.identityField;
            }
            set
            {
                this.identityField = value;
            }
        }

        [XmlElement("Properties")]
        public PropertySet Properties
        {
            get
            {
                // Assigning null through the setter does not hold for reads, because the next get
                // builds a fresh empty set; this getter therefore never returns null.
                if (propertiesField == null)
                {
                    propertiesField = new PropertySet();
                }
                return this.propertiesField;
            }
            set
            {
                this.propertiesField = value;
            }
        }

        [XmlElement("Contents")]
        public List<Content.Content> Contents
        {
            get
            {
                // The setter replaces the list outright, so a caller still holding the old list
                // keeps editing a list the object no longer uses.
                if (contentsField == null)
                {
                    contentsField = new List<Content.Content>();
                }
                return this.contentsField;
            }
            set
            {
                this.contentsField = value;
            }
        }

        [XmlElement("Relationships")]
        public List<Relationship> Relationships
        {
            get
            {
                if (relationshipsField == null)
                {
                    relationshipsField = new List<Relationship>();
                }
                return this.relationshipsField;
            }
            set
            {
                this.relationshipsField = value;
            }
        }

        [XmlAttribute("type")]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        public DataObject() : base()
        {
        }

        public DataObject(ObjectIdentity identity) : this()
        {
            this.Identity = identity;
        }

        /// <summary>
        /// Chains through the identity constructor, so new DataObject(id, "t") sets Identity first
        /// and then Type to "t".
        /// </summary>
        public DataObject(ObjectIdentity identity, string type) : this(identity)
        {
            this.Type = type;
        }
    }
}
