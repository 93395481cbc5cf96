/*
 * Groups ObjectIdentity values into one XML-serializable set with an isInternal flag. Identities
 * is created on first read, so the constructor, AddIdentity and callers using the list directly
 * can all add without a null check.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectIdentitySet
    {
        private List<ObjectIdentity> identitiesField;
        private bool isInternalField;

        /// <summary>
        /// With XmlElement on a list, the serializer writes each identity as its own repeated
        /// Identities element with no wrapper. Assigning null is allowed, and the next get replaces
        /// it with a new empty list.
        /// </summary>
        [XmlElement("Identities")]
        public List<ObjectIdentity> Identities
        {
            get
            {
                if (identitiesField == null)
                {
                    identitiesField = new List<ObjectIdentity>();
                }

                return this.identitiesField;
            }
            set
            {
                this.identitiesField = value;
            }
        }

        [XmlAttribute("isInternal")]
        public bool IsInternal
        {
            get
            {
                return this.isInternalField;
            }
            set
            {
                this.isInternalField = value;
            }
        }

        public ObjectIdentitySet() : base()
        {
        }

        public ObjectIdentitySet(ObjectIdentity identity) : this()
        {
            this.Identities.Add(identity);
        }

        public void AddIdentity(ObjectIdentity identity)
        {
            this.Identities.Add(identity);
        }
    }
}
