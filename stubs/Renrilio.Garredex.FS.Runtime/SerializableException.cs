// Stand-in for the Renrilio.Garredex.FS runtime's fault detail: what a service sends back when an
// operation fails (the reason text is the fault's message).
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.Runtime
{
    [XmlType(Namespace = "http://rt.fs.garredex.renrilio.com/")]
    public class SerializableException
    {
        [XmlElement("exceptionClass")]
        public string ExceptionClass { get; set; }

        [XmlElement("message")]
        public string Message { get; set; }

        public SerializableException()
        {
        }

        public SerializableException(string exceptionClass, string message)
        {
            ExceptionClass = exceptionClass;
            Message = message;
        }
    }
}
