// Part of the Renrilio.Garredex.FS runtime stand-in: the service context (identities, profiles)
// as the SOAP header every call carries.
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Context;

namespace Renrilio.Garredex.FS.Runtime.Impl.ServiceProvider.WCF
{
    public sealed class ServiceContextHeader : MessageHeader
    {
        public const string HeaderName = "ServiceContext";
        public const string HeaderNamespace = "http://context.core.datamodel.fs.garredex.renrilio.com/";

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ServiceContext),
            new XmlRootAttribute(HeaderName) { Namespace = HeaderNamespace });

        private readonly ServiceContext context;

        public ServiceContextHeader(ServiceContext context)
        {
            this.context = context;
        }

        public override string Name
        {
            get { return HeaderName; }
        }

        public override string Namespace
        {
            get { return HeaderNamespace; }
        }

        /// <summary>
        /// The header element itself is written by the base class, so only the serialized
        /// context's attributes and children go here.
        /// </summary>
        protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            var doc = new XmlDocument();
            using (var docWriter = doc.CreateNavigator().AppendChild())
            {
                serializer.Serialize(docWriter, context);
            }
            foreach (XmlAttribute attribute in doc.DocumentElement.Attributes)
            {
                attribute.WriteTo(writer);
            }
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                node.WriteTo(writer);
            }
        }

        /// <summary>
        /// The context a received message carries, or null if it has none.
        /// </summary>
        public static ServiceContext Read(MessageHeaders headers)
        {
            int index = headers.FindHeader(HeaderName, HeaderNamespace);
            if (index < 0)
            {
                return null;
            }
            // Read from a copy: the serializer does not resolve the xsi:type names of the profiles
            // through the message's own reader under Mono.
            using (var reader = headers.GetReaderAtHeader(index))
            {
                reader.MoveToContent();
                return (ServiceContext)serializer.Deserialize(new StringReader(reader.ReadOuterXml()));
            }
        }
    }
}
