using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace Renrilio.Garredex.FS.Services.Core
{
    using Renrilio.Garredex.FS.Runtime;
    using Renrilio.Garredex.FS.Runtime.Impl;
    using Renrilio.Garredex.FS.Runtime.Context;
    using Renrilio.Garredex.FS.DataModel.Core;

    /// <summary>
    /// Represents a generic Core service exception.
    /// </summary>
    [Serializable]
    [XmlRoot(IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [XmlSchemaProvider("ExportSchema")]
    public class CoreServiceException : IXmlSerializable, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Xml.XmlNode[] nodesField;

        public System.Xml.XmlNode[] Nodes {
            get {
                return this.nodesField;
            }
            set {
                if ((object.ReferenceEquals(this.nodesField, value) != true)) {
                    this.nodesField = value;
                    this.RaisePropertyChanged("Nodes");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void ReadXml(System.Xml.XmlReader reader)
        {
            this.nodesField = System.Runtime.Serialization.XmlSerializableServices.ReadNodes(reader);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            System.Runtime.Serialization.XmlSerializableServices.WriteNodes(writer, this.Nodes);
        }

        public System.Xml.Schema.XmlSchema GetSchema() {
            return null;
        }

        public static System.Xml.XmlQualifiedName ExportSchema(System.Xml.Schema.XmlSchemaSet schemas) {
            System.Runtime.Serialization.XmlSerializableServices.AddDefaultSchema(schemas, CoreServiceException.typeName);
            return CoreServiceException.typeName;
        }

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        private static System.Xml.XmlQualifiedName typeName = new System.Xml.XmlQualifiedName("CoreServiceException", "http://core.services.fs.docsuite.example/");
        /// <summary>
        /// no-param default constructor declared in order to support XML Serialization
        /// </summary>
        public CoreServiceException() {}
    }

    public partial class LicenseServicePortClient : System.ServiceModel.ClientBase<LicenseServicePort>, ILicenseService, IContextHolder, LicenseServicePort
    {
        public LicenseServicePortClient()
        {
        }

        public LicenseServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        public LicenseServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public LicenseServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public LicenseServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        requestLicenseResponse LicenseServicePort.requestLicense(requestLicenseRequest request)
        {
            return base.Channel.requestLicense(request);
        }
    
        [System.CLSCompliantAttribute(false)]
        public void requestLicense(string licenseName, string version, string userName, string domainName)
        {
            requestLicenseRequest inValue = new requestLicenseRequest();
            inValue.licenseName = licenseName;
            inValue.version = version;
            inValue.userName = userName;
            inValue.domainName = domainName;
            requestLicenseResponse retVal = ((LicenseServicePort)(this)).requestLicense(inValue);
        }
        
        public void RequestLicense(string licenseName, string version, string userName, string domainName)
        {
            requestLicenseRequest inValue = new requestLicenseRequest();
            inValue.licenseName = licenseName;
            inValue.version = version;
            inValue.userName = userName;
            inValue.domainName = domainName;
            requestLicenseResponse retVal = ((LicenseServicePort)(this)).requestLicense(inValue);
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestLicense", WrapperNamespace="http://core.services.fs.docsuite.example/", IsWrapped=true)]
    public class requestLicenseRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string licenseName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.docsuite.example/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string version;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.docsuite.example/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.docsuite.example/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string domainName;
        
        public requestLicenseRequest()
        {
        }
        
        public requestLicenseRequest(string licenseName, string version, string userName, string domainName)
        {
            this.licenseName = licenseName;
            this.version = version;
            this.userName = userName;
            this.domainName = domainName;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="requestLicenseResponse", WrapperNamespace="http://core.services.fs.docsuite.example/", IsWrapped=true)]
    public class requestLicenseResponse
    {
        public requestLicenseResponse()
        {
        }
    }
}
