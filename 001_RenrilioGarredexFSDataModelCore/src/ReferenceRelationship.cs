/*
 * A Relationship whose target is named only by an ObjectIdentity rather than a full DataObject.
 * Its constructors mirror ObjectRelationship and pass everything else on to Relationship.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ReferenceRelationship : Relationship
    {
        private ObjectIdentity targetField;

        [XmlElement("Target")]
        public ObjectIdentity Target
        {
            get
            {
                return this.targetField;
            }
            set
            {
                this.targetField = value;
            }
        }
        public ReferenceRelationship() : base()
        {
            this.targetField = null;
        }

        /// <summary>
        /// The four-argument base constructor assigns IntentModifier, so the copy is marked
        /// specified even when rhs was not.
        /// </summary>
        public ReferenceRelationship(ReferenceRelationship rhs) : this(rhs.Target, rhs.Name, rhs.TargetRole, rhs.IntentModifier, rhs.RelationshipProperties)
        {
        }


        /// <summary>
        /// Writes the field directly, which has the same effect as going through the plain Target
        /// setter.
        /// </summary>
        public ReferenceRelationship(ObjectIdentity target, string name, string targetRole) : base(name, targetRole)
        {
            targetField = target;
        }

        public ReferenceRelationship(ObjectIdentity target, string name, string targetRole, RelationshipIntentModifier intentModifier, Properties.PropertySet properties) : base(name, targetRole, intentModifier, properties)
        {
            targetField = target;
        }
    }
}
