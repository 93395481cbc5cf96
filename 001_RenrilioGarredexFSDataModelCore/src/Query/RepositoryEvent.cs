/*
 * Holds one event reported by a repository as an XML-serializable record. The exception text
 * travels as a child element, and every other value is an attribute of the same element. Time,
 * EventId and EventSubId are value types, so each is paired with a Specified flag that
 * XmlSerializer checks before writing or reading the attribute. The setters of those three values
 * never touch their flags. Code that fills an event must therefore set each flag to true itself,
 * or the value is left out of the XML.
 */
using System;
using System.Xml.Serialization;

using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class RepositoryEvent {
        
        private string exceptionField;
        
        private string sourceField;
        
        private System.DateTime timeField;
        
        private bool timeFieldSpecified;
        
        private RepositoryEventId eventIdField;
        
        private bool eventIdFieldSpecified;
        
        private RepositoryEventSubId eventSubIdField;
        
        private bool eventSubIdFieldSpecified;
        
        private string messageField;

        /// <summary>
        /// A null Exception is left out of the XML as an element, just as the null string
        /// attributes below are left out.
        /// </summary>
        [XmlElementAttribute("exception")]
        public string Exception {
            get {
                return this.exceptionField;
            }
            set {
                this.exceptionField = value;
            }
        }
        
        [XmlAttributeAttribute("source")]
        public string Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        [XmlAttributeAttribute("time")]
        public System.DateTime Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        /// <summary>
        /// XmlIgnore keeps this flag out of the XML. The serializer pairs it with Time by the
        /// Specified suffix: it writes time only while the flag is true, and sets the flag to true
        /// when it reads the attribute.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool TimeSpecified {
            get {
                return this.timeFieldSpecified;
            }
            set {
                this.timeFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute("eventId")]
        public RepositoryEventId EventId {
            get {
                return this.eventIdField;
            }
            set {
                this.eventIdField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool EventIdSpecified {
            get {
                return this.eventIdFieldSpecified;
            }
            set {
                this.eventIdFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute("eventSubId")]
        public RepositoryEventSubId EventSubId {
            get {
                return this.eventSubIdField;
            }
            set {
                this.eventSubIdField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool EventSubIdSpecified {
            get {
                return this.eventSubIdFieldSpecified;
            }
            set {
                this.eventSubIdFieldSpecified = value;
            }
        }
        
        [XmlAttributeAttribute("message")]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
	}
}
