/*
 * Holds a repository's name, label and description, the names of its schemas and which one is the
 * default, as an XmlSerializer-ready element. Scalars are attributes and the schema names are
 * repeated SchemaNames elements. The default schema name starts as the DEFAULT constant, so an
 * instance made by the parameterless constructor, or read from XML without a defaultSchemaName
 * attribute, still reports a value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class RepositoryInfo
    {
        /// <summary>
        /// Shared initial value for defaultSchemaNameField; the field initializer reads it each
        /// time an instance is built.
        /// </summary>
        public static readonly string SCHEMA_NAME_DEFAULT = "DEFAULT";

        private List<string> schemaNamesField;
        private string nameField;
        private string labelField;
        private string descriptionField;

        /// <summary>
        /// A null field is replaced by an empty list on first read; items serialize as sibling
        /// elements with no wrapper.
        /// </summary>
        [XmlElement("SchemaNames")]
        public List<string> SchemaNames
        {
            get
            {
                if (schemaNamesField == null)
                {
                    schemaNamesField = new List<string>();
                }
                return schemaNamesField;
            }
            set
            {
                schemaNamesField = value;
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

        [XmlAttribute("label")]
        public string Label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                this.labelField = value;
            }
        }

        [XmlAttribute("description")]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        [XmlAttribute("defaultSchemaName")]
        public string DefaultSchemaName
        {
            get
            {
                return this.defaultSchemaNameField;
            }
            set
            {
                this.defaultSchemaNameField = value;
            }
        }
        /// <summary>
        /// Field initializers run before any constructor body, so this default holds unless the
        /// setter replaces it. The full constructor always replaces it, even when given null.
        /// </summary>
        private string defaultSchemaNameField = SCHEMA_NAME_DEFAULT;


        public RepositoryInfo()
        {
        }

        public RepositoryInfo(string name, string label, string description, string defaultSchemaName, List<string> schemaNames)
        {
            this.Name = name;
            this.Label = label;
            this.Description = description;
            this.DefaultSchemaName = defaultSchemaName;
            // Assigned to the field directly; a null argument still yields an empty list through
            // the getter.
            this.schemaNamesField = schemaNames;
        }
    }
}
