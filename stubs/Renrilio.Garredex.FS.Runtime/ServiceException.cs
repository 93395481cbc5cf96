// Stand-in for the Renrilio.Garredex.FS runtime's service fault detail (the ACL, lifecycle and
// virtual-document services declare it).
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.Runtime
{
    [XmlType(Namespace = "http://rt.fs.garredex.renrilio.com/")]
    public class ServiceException : SerializableException
    {
        [XmlElement("messageId")]
        public string MessageId { get; set; }

        public ServiceException()
        {
        }

        public ServiceException(string messageId, string message) : base(typeof(ServiceException).FullName, message)
        {
            MessageId = messageId;
        }
    }
}
