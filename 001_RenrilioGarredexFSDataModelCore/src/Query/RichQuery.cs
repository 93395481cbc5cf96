/*
 * Wraps a Query together with the list of attribute names to display and an optional PropertySet,
 * all serialized as child elements. The query can be supplied through the constructor or through
 * the Query property. In either case DisplayedAttributes is created empty on its first read, so
 * items can be added without a null check.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

using Renrilio.Garredex.FS.DataModel.Core.Properties;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class RichQuery {
        
        private Query queryField;
        
        private List<string> displayedAttributesField;
        
        private PropertySet propertySetField;

        [XmlElementAttribute("query")]
        public Query Query {
            get {
                return this.queryField;
            }
            set {
                this.queryField = value;
            }
        }
        
        /// <summary>
        /// Each name becomes its own displayedAttributes element. A null assigned here is replaced
        /// by a new empty list on the next read.
        /// </summary>
        [XmlElementAttribute("displayedAttributes")]
        public List<string> DisplayedAttributes {
            get {
                if ((this.displayedAttributesField == null)) {
                    this.displayedAttributesField = new List<string>();	
                }
                return this.displayedAttributesField;
            }
            set {
                this.displayedAttributesField = value;
            }
        }

        [XmlElementAttribute("propertySet")]
        public PropertySet PropertySet {
            get {
                return this.propertySetField;
            }
            set {
                this.propertySetField = value;
            }
        }

        public RichQuery()
        {
        }

        public RichQuery(Query query)
        {
            this.Query = query;
        }
    }
}
