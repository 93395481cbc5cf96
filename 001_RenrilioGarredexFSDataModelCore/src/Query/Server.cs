/*
 * Describes one server as four string attributes on a single XML element: name, hostname, version
 * and docbroker. It has no behaviour beyond getting and setting them.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class Server {
        
        private string nameField;
        
        private string hostnameField;
        
        private string versionField;
        
        private string docbrokerField;

        [XmlAttributeAttribute("name")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [XmlAttributeAttribute("hostname")]
        public string Hostname {
            get {
                return this.hostnameField;
            }
            set {
                this.hostnameField = value;
            }
        }
        
        /// <summary>
        /// Version is held as free text and never parsed. Comparing servers by version therefore
        /// means comparing strings, and in an ordinal comparison "10" sorts before "9".
        /// </summary>
        [XmlAttributeAttribute("version")]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <summary>
        /// A null value is omitted from the XML rather than written as an empty attribute.
        /// </summary>
        [XmlAttributeAttribute("docbroker")]
        public string Docbroker {
            get {
                return this.docbrokerField;
            }
            set {
                this.docbrokerField = value;
            }
        }


	}
}
