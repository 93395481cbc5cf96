using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    /// <summary>
    /// The folder (or other container) an operation puts an object into or takes it from.
    /// </summary>
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectLocation
    {
        private ObjectIdentity identityField;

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

        public ObjectLocation() : base()
        {
        }

        public ObjectLocation(ObjectIdentity identity) : this()
        {
            this.Identity = identity;
        }
    }
}
