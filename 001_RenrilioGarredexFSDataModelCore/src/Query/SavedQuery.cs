/*
 * Stores a named query for later reuse. It holds the RichQuery that defines the query, optionally
 * a QueryResult, and a name, description, query type, saved-with-results flag and result count.
 * The RichQuery and QueryResult are child elements, and the rest are attributes. No member keeps
 * SavedWithResults, ResultCount and QueryResult consistent with each other, so whoever fills the
 * object must set them together.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class SavedQuery {
        
        private RichQuery richQueryField;
        
        private QueryResult queryResultField;
        
        private string nameField;
        
        private string descriptionField;
        
        private QueryType queryTypeField;
        
        private bool queryTypeFieldSpecified;
        
        private bool savedWithResultsField;
        
        private int resultCountField;

        [XmlElementAttribute("richQuery")]
        public RichQuery RichQuery {
            get {
                return this.richQueryField;
            }
            set {
                this.richQueryField = value;
            }
        }
        
        [XmlElementAttribute("queryResult")]
        public QueryResult QueryResult {
            get {
                return this.queryResultField;
            }
            set {
                this.queryResultField = value;
            }
        }
        
        [XmlAttributeAttribute("name")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [XmlAttributeAttribute("description")]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [XmlAttributeAttribute("queryType")]
        public QueryType QueryType {
            get {
                return this.queryTypeField;
            }
            // Assigning a type raises the Specified flag before storing it, so any assigned type
            // is serialized, including the enum's first value. The flag stays false only when
            // QueryType has never been set.
            set {
                this.queryTypeFieldSpecified = true;
                this.queryTypeField = value;
            }
        }
        
        /// <summary>
        /// XmlIgnore keeps this flag itself out of the XML. It is the only accessor for
        /// queryTypeFieldSpecified, which the QueryType setter raises.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool queryTypeSpecified {
            get {
                return this.queryTypeFieldSpecified;
            }
            set {
                this.queryTypeFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute("savedWithResults")]
        public bool SavedWithResults {
            get {
                return this.savedWithResultsField;
            }
            set {
                this.savedWithResultsField = value;
            }
        }
        
        /// <summary>
        /// The count is written even when it is 0, since it has no Specified flag. A stored 0
        /// therefore cannot be told apart from a count that was never set.
        /// </summary>
        [XmlAttributeAttribute("resultCount")]
        public int ResultCount {
            get {
                return this.resultCountField;
            }
            set {
                this.resultCountField = value;
            }
        }


	}
}
