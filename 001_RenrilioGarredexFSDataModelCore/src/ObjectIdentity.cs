/*
 * Names one repository object with a value of one of four shapes plus a repository name, and
 * serializes the value as one child element chosen by its runtime type. Setting Value also sets
 * ValueType by testing the value's type in turn, so the two agree after each Value assignment.
 * Each typed constructor first sets the repository through the one-string constructor and then
 * assigns Value. GetValueAsString turns the value back into text, and ToString returns the same.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    /// <summary>
    /// Names one repository object by id, path, qualification or key; the value type says which.
    /// </summary>
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectIdentity
    {
        private object valueField;
        private ObjectIdentityType valueTypeField;
        private string repositoryNameField;

        /// <summary>
        /// The element name read from XML selects the type to create; for example, an ObjectPath
        /// child becomes an ObjectPath value.
        /// </summary>
        [XmlElement("ObjectId", typeof(ObjectId))]
        [XmlElement("ObjectPath", typeof(ObjectPath))]
        [XmlElement("Qualification", typeof(Qualification))]
        [XmlElement("ObjectKey", typeof(ObjectKey))]
        public object Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
                // Any other value, including null, yields UNDEFINED; assigning a new ObjectPath
                // gives OBJECT_PATH.
                this.valueTypeField = value is ObjectId ? ObjectIdentityType.OBJECT_ID
                    : value is ObjectPath ? ObjectIdentityType.OBJECT_PATH
                    : value is Qualification ? ObjectIdentityType.QUALIFICATION
                    : value is ObjectKey ? ObjectIdentityType.OBJECT_KEY
                    : ObjectIdentityType.UNDEFINED;
            }
        }

        [XmlAttribute("valueType")]
        public ObjectIdentityType ValueType
        {
            get
            {
                return this.valueTypeField;
            }
            // Setting ValueType directly does not touch Value, so the two can disagree until Value
            // is next assigned.
            set
            {
                this.valueTypeField = value;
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

        public ObjectIdentity() : base()
        {
        }

        /// <summary>
        /// An identity without a value: the repository names a new object to be created there.
        /// </summary>
        public ObjectIdentity(string repositoryName) : this()
        {
            this.RepositoryName = repositoryName;
        }

        public ObjectIdentity(ObjectId objectId, string repositoryName) : this(repositoryName)
        {
            this.Value = objectId;
        }

        public ObjectIdentity(ObjectPath objectPath, string repositoryName) : this(repositoryName)
        {
            this.Value = objectPath;
        }

        public ObjectIdentity(Qualification qualification, string repositoryName) : this(repositoryName)
        {
            this.Value = qualification;
        }

        public ObjectIdentity(ObjectKey objectKey, string repositoryName) : this(repositoryName)
        {
            this.Value = objectKey;
        }

        /// <summary>
        /// The string is taken as an object id.
        /// </summary>
        public ObjectIdentity(string objectId, string repositoryName) : this(new ObjectId(objectId), repositoryName)
        {
        }

        public string GetValueAsString()
        {
            // Matches on the runtime type: an id or a path gives its string field directly, while
            // a qualification or key formats itself. A null or unmatched value falls through to
            // null. For example, new ObjectIdentity("abc", "r").GetValueAsString() returns abc.
            switch (this.Value)
            {
                case ObjectId id: return id.Id;
                case ObjectPath path: return path.Path;
                case Qualification qualification: return qualification.GetValueAsString();
                case ObjectKey key: return key.GetValueAsString();
            }
            return null;
        }

        public override string ToString()
        {
            return GetValueAsString();
        }
    }
}
