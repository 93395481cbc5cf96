// Part of the Renrilio.Garredex.FS runtime stand-in: the binding a client gets for an address.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace Renrilio.Garredex.FS.Runtime.Impl.ServiceProvider.WCF
{
    public static class ClientBindings
    {
        /// <summary>
        /// Without a set binding a BasicHttpBinding that takes large messages. A plain http address
        /// (a server on this machine) is reached without transport security, whatever the set
        /// binding asks; https keeps the set binding as it is. Content travels inline here, so the
        /// reader quotas of an http binding are lifted.
        /// </summary>
        public static Binding For(Binding binding, Uri address)
        {
            var basic = binding as BasicHttpBinding;
            if (binding == null)
            {
                basic = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue };
            }
            else if (basic == null || address.Scheme != Uri.UriSchemeHttp)
            {
                return binding;
            }
            return new BasicHttpBinding(BasicHttpSecurityMode.None)
            {
                Name = basic.Name,
                MaxBufferPoolSize = basic.MaxBufferPoolSize,
                MaxBufferSize = basic.MaxBufferSize,
                MaxReceivedMessageSize = basic.MaxReceivedMessageSize,
                OpenTimeout = basic.OpenTimeout,
                CloseTimeout = basic.CloseTimeout,
                ReceiveTimeout = basic.ReceiveTimeout,
                SendTimeout = basic.SendTimeout,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max
            };
        }
    }
}
