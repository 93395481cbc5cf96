/*
 * Describes one permission as a kind (basic, extended or custom) plus a name, serialized as the
 * type and name attributes. The static string fields offer ready names, but the constructor and
 * setters accept any string with any type, and nothing checks that the two agree.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class Permission
    {
        /// <summary>
        /// Static mirrors of the enum members, readable through the Permission class.
        /// </summary>
        public static readonly PermissionType TYPE_BASIC = PermissionType.BASIC;
        public static readonly PermissionType TYPE_EXTENDED = PermissionType.EXTENDED;

        public static readonly string NONE = "None";
        public static readonly string BROWSE = "Browse";
        public static readonly string READ = "Read";
        public static readonly string RELATE = "Relate";
        public static readonly string VERSION = "Version";
        public static readonly string WRITE = "Write";
        public static readonly string DELETE = "Delete";

        /// <summary>
        /// The X_ prefix belongs only to the field names; the stored strings carry no such prefix.
        /// </summary>
        public static readonly string X_CHANGE_LOCATION = "CHANGE_LOCATION";
        public static readonly string X_CHANGE_OWNER = "CHANGE_OWNER";
        public static readonly string X_CHANGE_PERMIT = "CHANGE_PERMIT";
        public static readonly string X_CHANGE_STATE = "CHANGE_STATE";
        public static readonly string X_DELETE_OBJECT = "DELETE_OBJECT";
        public static readonly string X_EXECUTE_PROC = "EXECUTE_PROC";
        public static readonly string X_CHANGE_FOLDER_LINKS = "CHANGE_FOLDER_LINKS";

        private PermissionType typeField;
        private string nameField;

        [XmlAttribute("type")]
        public PermissionType Type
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

        /// <summary>
        /// Defaults to a basic permission named None, so a deserialized element that lacks either
        /// attribute keeps this default for it.
        /// </summary>
        public Permission() : this(PermissionType.BASIC, NONE)
        {
        }

        public Permission(PermissionType type, string name)
        {
            this.Type = type;
            this.Name = name;
        }
    }
}
