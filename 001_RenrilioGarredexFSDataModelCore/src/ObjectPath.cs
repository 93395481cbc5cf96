/*
 * Identifies an object by a path string, written as the path attribute.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectPath
    {
        private string pathField;

        [XmlAttribute("path")]
        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }

        public static readonly string PATH_TYPE_IMPLIED = "";
        public ObjectPath() : base()
        {
        }

        /// <summary>
        /// Stores the path as given, with no checks.
        /// </summary>
        public ObjectPath(string path) : this()
        {
            this.Path = path;
        }

        /// <summary>
        /// Returns the raw Path, so an instance built with the parameterless constructor yields
        /// null rather than text.
        /// </summary>
        public override string ToString()
        {
            return this.Path;
        }
    }
}
