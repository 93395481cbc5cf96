/*
 * Models a named relationship to a target in a given role, with an intent to add or remove it and
 * optional properties. Relationship holds the shared name, role, intent and properties, and
 * ObjectRelationship adds a full DataObject as the target. Every non-default constructor funnels
 * into the four-argument base constructor, which sets IntentModifier through its setter and so
 * marks it as specified for serialization.
 */
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    #region CORE
    /// <summary>
    /// XmlInclude lets the serializer read and write the listed subclasses wherever a member is
    /// declared as Relationship, tagging each with its concrete type.
    /// </summary>
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    [XmlInclude(typeof(ReferenceRelationship))]
    [XmlInclude(typeof(ObjectRelationship))]
    public class Relationship
    {
        public const string RELATIONSHIP_FOLDER = "folder";
        public const string VIRTUAL_DOCUMENT_RELATIONSHIP = "virtual_document";
        #region constants

        /// <summary>
        /// Holds the same text as RELATIONSHIP_FOLDER, so either constant matches a relationship
        /// named folder.
        /// </summary>
        public const string DEFAULT_RELATIONSHIP = "folder";
        public const string ROLE_CHILD = "child";
        public const string ROLE_PARENT = "parent";

        /// <summary>
        /// Aliases of the enum members, so callers can write Relationship.ADD.
        /// </summary>
        public const RelationshipIntentModifier ADD = RelationshipIntentModifier.ADD;
        public const RelationshipIntentModifier REMOVE = RelationshipIntentModifier.REMOVE;


        #endregion

        private PropertySet relationshipPropertiesField;
        private string nameField;
        private string targetRoleField;
        private RelationshipIntentModifier intentModifierField;
        private bool intentModifierFieldSpecified;

        /// <summary>
        /// Unlike the list and set properties in the other classes, this one is not created on read
        /// and stays null unless supplied.
        /// </summary>
        [XmlElement("RelationshipProperties")]
        public PropertySet RelationshipProperties
        {
            get
            {
                return this.relationshipPropertiesField;
            }
            set
            {
                this.relationshipPropertiesField = value;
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

        [XmlAttribute("targetRole")]
        public string TargetRole
        {
            get
            {
                return this.targetRoleField;
            }
            set
            {
                this.targetRoleField = value;
            }
        }

        [XmlAttribute("intentModifier")]
        public RelationshipIntentModifier IntentModifier
        {
            get
            {
                return this.intentModifierField;
            }
            set
            {
                // Follows the XmlSerializer Specified pattern: the intentModifier attribute is
                // written only while intentModifierSpecified is true, so any assignment here, even
                // of the default value, makes the attribute appear in the XML.
                this.intentModifierFieldSpecified = true;
                this.intentModifierField = value;
            }
        }

        [XmlIgnore]
        public bool intentModifierSpecified
        {
            get
            {
                return this.intentModifierFieldSpecified;
            }
            set
            {
                this.intentModifierFieldSpecified = value;
            }
        }


        /// <summary>
        /// Leaves intentModifierSpecified false, so a relationship built this way and never given
        /// an intent is serialized without the attribute.
        /// </summary>
        public Relationship() : base()
        {
        }

        /// <summary>
        /// Defaults the intent to ADD and the properties to null.
        /// </summary>
        public Relationship(string name, string targetRole) : this(name, targetRole, RelationshipIntentModifier.ADD, null)
        {
        }

        public Relationship(string name, string targetRole, RelationshipIntentModifier intentModifier, PropertySet properties) : this()
        {
            this.Name = name;
            this.TargetRole = targetRole;
            this.IntentModifier = intentModifier;
            this.relationshipPropertiesField = properties;
        }
    }
    #endregion

    #region OBJECT RELATIONSHIP
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectRelationship : Relationship
    {
        private DataObject targetField;

        [XmlElement("Target")]
        public DataObject Target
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


        public ObjectRelationship() : base()
        {
            this.targetField = null;
        }

        /// <summary>
        /// Because the base constructor assigns IntentModifier, the copy is always marked
        /// specified, even when rhs was not.
        /// </summary>
        public ObjectRelationship(ObjectRelationship rhs) : this(rhs.Target, rhs.Name, rhs.TargetRole, rhs.IntentModifier, rhs.RelationshipProperties)
        {
        }

        public ObjectRelationship(DataObject target, string name, string targetRole) : base(name, targetRole)
        {
            this.Target = target;
        }

        public ObjectRelationship(DataObject target, string name, string targetRole, RelationshipIntentModifier intentModifier, PropertySet properties) : base(name, targetRole, intentModifier, properties)
        {
            this.Target = target;
        }
    }
    #endregion
}
