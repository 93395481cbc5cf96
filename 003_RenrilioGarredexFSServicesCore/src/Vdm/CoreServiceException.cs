using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;


namespace Renrilio.Garredex.FS.Services.Core.Vdm
{
    using Renrilio.Garredex.FS.Runtime;
    using Renrilio.Garredex.FS.Runtime.Impl;
    using Renrilio.Garredex.FS.Runtime.Context;
    using Renrilio.Garredex.FS.DataModel.Core;
    using Renrilio.Garredex.FS.DataModel.Core.Vdm;

    /// <summary>
    /// Represents a generic Core service exception.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("ExportSchema")]
    [XmlRoot(IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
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
        
        private static System.Xml.XmlQualifiedName typeName = new System.Xml.XmlQualifiedName("CoreServiceException", "http://vdm.core.services.fs.docsuite.example/");
        /// <summary>
        /// no-param default constructor declared in order to support XML Serialization
        /// </summary>
        public CoreServiceException() {}
    }

    public partial class VirtualDocumentServicePortClient : System.ServiceModel.ClientBase<VirtualDocumentServicePort>, IVirtualDocumentService, IContextHolder, VirtualDocumentServicePort
    {
        public VirtualDocumentServicePortClient()
        {
        }

        public VirtualDocumentServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        public VirtualDocumentServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public VirtualDocumentServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public VirtualDocumentServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        updateResponse VirtualDocumentServicePort.update(updateRequest request)
        {
            return base.Channel.update(request);
        }
    
        [System.CLSCompliantAttribute(false)]
        public DataObject update(DataObject parent, VdmChildrenActionInfo[] children, OperationOptions options)
        {
            updateRequest inValue = new updateRequest();
            inValue.parent = parent;
            inValue.children = children;
            inValue.options = options;
            updateResponse retVal = ((VirtualDocumentServicePort)(this)).update(inValue);
            return retVal.@return;
        }

        retrieveResponse VirtualDocumentServicePort.retrieve(retrieveRequest request)
        {
            return base.Channel.retrieve(request);
        }
    
        [System.CLSCompliantAttribute(false)]
        public DataObject retrieve(ObjectIdentity parent, OperationOptions options)
        {
            retrieveRequest inValue = new retrieveRequest();
            inValue.parent = parent;
            inValue.options = options;
            retrieveResponse retVal = ((VirtualDocumentServicePort)(this)).retrieve(inValue);
            return retVal.@return;
        }

        createSnapshotResponse VirtualDocumentServicePort.createSnapshot(createSnapshotRequest request)
        {
            return base.Channel.createSnapshot(request);
        }
    
        [System.CLSCompliantAttribute(false)]
        public DataObject createSnapshot(ObjectIdentity parent, DataObject associate, OperationOptions options)
        {
            createSnapshotRequest inValue = new createSnapshotRequest();
            inValue.parent = parent;
            inValue.associate = associate;
            inValue.options = options;
            createSnapshotResponse retVal = ((VirtualDocumentServicePort)(this)).createSnapshot(inValue);
            return retVal.@return;
        }

        removeSnapshotResponse VirtualDocumentServicePort.removeSnapshot(removeSnapshotRequest request)
        {
            return base.Channel.removeSnapshot(request);
        }
    
        [System.CLSCompliantAttribute(false)]
        public void removeSnapshot(ObjectIdentity associate, OperationOptions options)
        {
            removeSnapshotRequest inValue = new removeSnapshotRequest();
            inValue.associate = associate;
            inValue.options = options;
            removeSnapshotResponse retVal = ((VirtualDocumentServicePort)(this)).removeSnapshot(inValue);
        }
        
        public DataObject Update(DataObject parent, List<VdmChildrenActionInfo> children, OperationOptions options)
        {
            updateRequest inValue = new updateRequest();
            inValue.parent = parent;
            if ((children != null))
            {
                inValue.children = children.ToArray();
            }
            inValue.options = options;
            updateResponse retVal = ((VirtualDocumentServicePort)(this)).update(inValue);
            return retVal.@return;
        }
        
        public DataObject Retrieve(ObjectIdentity parent, OperationOptions options)
        {
            retrieveRequest inValue = new retrieveRequest();
            inValue.parent = parent;
            inValue.options = options;
            retrieveResponse retVal = ((VirtualDocumentServicePort)(this)).retrieve(inValue);
            return retVal.@return;
        }
        
        public DataObject CreateSnapshot(ObjectIdentity parent, DataObject associate, OperationOptions options)
        {
            createSnapshotRequest inValue = new createSnapshotRequest();
            inValue.parent = parent;
            inValue.associate = associate;
            inValue.options = options;
            createSnapshotResponse retVal = ((VirtualDocumentServicePort)(this)).createSnapshot(inValue);
            return retVal.@return;
        }
        
        public void RemoveSnapshot(ObjectIdentity associate, OperationOptions options)
        {
            removeSnapshotRequest inValue = new removeSnapshotRequest();
            inValue.associate = associate;
            inValue.options = options;
            removeSnapshotResponse retVal = ((VirtualDocumentServicePort)(this)).removeSnapshot(inValue);
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="update", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class updateRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataObject parent;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("children", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public VdmChildrenActionInfo[] children;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OperationOptions options;

        public updateRequest()
        {
        }

        public updateRequest(DataObject parent, VdmChildrenActionInfo[] children, OperationOptions options)
        {
            this.parent = parent;
            this.children = children;
            this.options = options;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateResponse", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class updateResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataObject @return;
        
        public updateResponse()
        {
        }
        
        public updateResponse(DataObject @return)
        {
            this.@return = @return;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieve", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class retrieveRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectIdentity parent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OperationOptions options;
        
        public retrieveRequest()
        {
        }
        
        public retrieveRequest(ObjectIdentity parent, OperationOptions options)
        {
            this.parent = parent;
            this.options = options;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveResponse", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class retrieveResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataObject @return;
        
        public retrieveResponse()
        {
        }
        
        public retrieveResponse(DataObject @return)
        {
            this.@return = @return;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="createSnapshot", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class createSnapshotRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectIdentity parent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataObject associate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OperationOptions options;
        
        public createSnapshotRequest()
        {
        }
        
        public createSnapshotRequest(ObjectIdentity parent, DataObject associate, OperationOptions options)
        {
            this.parent = parent;
            this.associate = associate;
            this.options = options;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="createSnapshotResponse", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class createSnapshotResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataObject @return;
        
        public createSnapshotResponse()
        {
        }
        
        public createSnapshotResponse(DataObject @return)
        {
            this.@return = @return;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSnapshot", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class removeSnapshotRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectIdentity associate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://vdm.core.services.fs.docsuite.example/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OperationOptions options;
        
        public removeSnapshotRequest()
        {
        }
        
        public removeSnapshotRequest(ObjectIdentity associate, OperationOptions options)
        {
            this.associate = associate;
            this.options = options;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeSnapshotResponse", WrapperNamespace="http://vdm.core.services.fs.docsuite.example/", IsWrapped=true)]
    public class removeSnapshotResponse
    {
        public removeSnapshotResponse()
        {
        }
    }
}
