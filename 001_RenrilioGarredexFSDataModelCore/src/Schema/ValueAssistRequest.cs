/*
 * Wraps the subject of a request, either an ObjectIdentity or a ValueAssistTypeIdentifier, and
 * keeps a Type tag saying which one it is. In XML, the element name decides which class
 * XmlSerializer builds for RequestObject. Assigning RequestObject recomputes Type from the
 * object's runtime class, so whichever of the two members is assigned last decides the tag.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class ValueAssistRequest
    {
        private object requestObjectField;
        private ValueAssistRequestType typeField;

        /// <summary>
        /// The two XmlElement attributes map an ObjectIdentity element and a
        /// ValueAssistTypeIdentifier element to their own classes.
        /// </summary>
        [XmlElement("ObjectIdentity", typeof(ObjectIdentity))]
        [XmlElement("ValueAssistTypeIdentifier", typeof(ValueAssistTypeIdentifier))]
        public object RequestObject
        {
            get
            {
                return requestObjectField;
            }
            set
            {
                requestObjectField = value;
                // Keeps Type in line with the new object; any Type assigned earlier, such as a
                // type attribute read before this element, is overwritten.
                typeField = ComputeType();
            }
        }

        [XmlAttribute("type")]
        public ValueAssistRequestType Type
        {
            get
            {
                return typeField;
            }
            set
            {
                typeField = value;
            }
        }
        
        public ValueAssistRequest()
        {
            this.Type = ValueAssistRequestType.UNIDENTIFIED;
        }

        public ValueAssistRequest(object requestObject)
        {
            this.RequestObject = requestObject;
            this.Type = ComputeType();
        }

        /// <summary>
        /// Checks ObjectIdentity first, then ValueAssistTypeIdentifier, and otherwise returns
        /// UNIDENTIFIED. A null object fails both is checks, so it also yields UNIDENTIFIED.
        /// </summary>
        private ValueAssistRequestType ComputeType()
        {
            if (this.RequestObject is ObjectIdentity)
            {
                return ValueAssistRequestType.OBJECT_IDENTITY;
            }
            else if (this.RequestObject is ValueAssistTypeIdentifier)
            {
                return ValueAssistRequestType.TYPE_IDENTIFIER;
            }
            else
            {
                return ValueAssistRequestType.UNIDENTIFIED;
            }
        }
    }
}
