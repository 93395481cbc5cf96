namespace Renrilio.Garredex.FS.Services.Core.Acl
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using Renrilio.Garredex.FS.DataModel.Core.Acl;
    using Renrilio.Garredex.FS.Runtime.Context;

    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0"), System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class AccessControlServicePortClient : System.ServiceModel.ClientBase<Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort>, Renrilio.Garredex.FS.Services.Core.Acl.IAccessControlService, Renrilio.Garredex.FS.Runtime.Context.IContextHolder, Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort
    {
        public AccessControlServicePortClient()
        {
        }
        
        public AccessControlServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public AccessControlServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public AccessControlServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public AccessControlServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        Renrilio.Garredex.FS.Services.Core.Acl.getResponse Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort.get(Renrilio.Garredex.FS.Services.Core.Acl.getRequest request)
        {
            return base.Channel.@get(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage @get(Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity[] aclIdentities)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.getRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.getRequest();
            inValue.aclIdentities = aclIdentities;
            Renrilio.Garredex.FS.Services.Core.Acl.getResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).@get(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.Acl.deleteResponse Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort.delete(Renrilio.Garredex.FS.Services.Core.Acl.deleteRequest request)
        {
            return base.Channel.@delete(request);
        }
        
        [System.CLSCompliant(false)]
        public void delete(Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity[] aclIdentities)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.deleteRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.deleteRequest();
            inValue.aclIdentities = aclIdentities;
            Renrilio.Garredex.FS.Services.Core.Acl.deleteResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).delete(inValue);
        }
        
        Renrilio.Garredex.FS.Services.Core.Acl.createResponse Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort.create(Renrilio.Garredex.FS.Services.Core.Acl.createRequest request)
        {
            return base.Channel.create(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage create(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.createRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.createRequest();
            inValue.aclPackage = aclPackage;
            Renrilio.Garredex.FS.Services.Core.Acl.createResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).create(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.Acl.updateResponse Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort.update(Renrilio.Garredex.FS.Services.Core.Acl.updateRequest request)
        {
            return base.Channel.update(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage update(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.updateRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.updateRequest();
            inValue.aclPackage = aclPackage;
            Renrilio.Garredex.FS.Services.Core.Acl.updateResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).update(inValue);
            return retVal.@return;
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage Get(System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity> aclIdentities)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.getRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.getRequest();
            if ((aclIdentities != null))
            {
                inValue.aclIdentities = aclIdentities.ToArray();
            }
            Renrilio.Garredex.FS.Services.Core.Acl.getResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).@get(inValue);
            return retVal.@return;
        }
        
        public void Delete(System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity> aclIdentities)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.deleteRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.deleteRequest();
            if ((aclIdentities != null))
            {
                inValue.aclIdentities = aclIdentities.ToArray();
            }
            Renrilio.Garredex.FS.Services.Core.Acl.deleteResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).delete(inValue);
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage Create(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.createRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.createRequest();
            inValue.aclPackage = aclPackage;
            Renrilio.Garredex.FS.Services.Core.Acl.createResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).create(inValue);
            return retVal.@return;
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage Update(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage)
        {
            Renrilio.Garredex.FS.Services.Core.Acl.updateRequest inValue = new Renrilio.Garredex.FS.Services.Core.Acl.updateRequest();
            inValue.aclPackage = aclPackage;
            Renrilio.Garredex.FS.Services.Core.Acl.updateResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Acl.AccessControlServicePort)(this)).update(inValue);
            return retVal.@return;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="get", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://acl.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("aclIdentities", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity[] aclIdentities;

        public getRequest()
        {
        }
        
        public getRequest(Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity[] aclIdentities)
        {
            this.aclIdentities = aclIdentities;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="getResponse", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getResponse
    {
        [MessageBodyMemberAttribute(Namespace="http://acl.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage @return;

        public getResponse()
        {
        }
        
        public getResponse(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage @return)
        {
            this.@return = @return;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="delete", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class deleteRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://acl.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("aclIdentities", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity[] aclIdentities;

        public deleteRequest()
        {
        }
        
        public deleteRequest(Renrilio.Garredex.FS.DataModel.Core.Acl.AclIdentity[] aclIdentities)
        {
            this.aclIdentities = aclIdentities;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="deleteResponse", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class deleteResponse
    {
        public deleteResponse()
        {
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="create", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class createRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://acl.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage;

        public createRequest()
        {
        }
        
        public createRequest(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage)
        {
            this.aclPackage = aclPackage;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="createResponse", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class createResponse
    {
        [MessageBodyMemberAttribute(Namespace="http://acl.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage @return;

        public createResponse()
        {
        }
        
        public createResponse(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage @return)
        {
            this.@return = @return;
        }
    }

    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="update", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class updateRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://acl.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage;

        public updateRequest()
        {
        }
        
        public updateRequest(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage aclPackage)
        {
            this.aclPackage = aclPackage;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="updateResponse", WrapperNamespace="http://acl.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class updateResponse
    {
        [MessageBodyMemberAttribute(Namespace="http://acl.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage @return;

        public updateResponse()
        {
        }
        
        public updateResponse(Renrilio.Garredex.FS.DataModel.Core.Acl.AclPackage @return)
        {
            this.@return = @return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlSchemaProviderAttribute("ExportSchema")]
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public partial class CoreServiceException : object, System.Xml.Serialization.IXmlSerializable, System.ComponentModel.INotifyPropertyChanged
    {
        
        private System.Xml.XmlNode[] nodesField;

        public System.Xml.XmlNode[] Nodes
        {
            get
            {
                return this.nodesField;
            }
            set
            {
                if ((object.ReferenceEquals(this.nodesField, value) != true))
                {
                    this.nodesField = value;
                    this.RaisePropertyChanged("Nodes");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private static System.Xml.XmlQualifiedName typeName = new System.Xml.XmlQualifiedName("CoreServiceException", "http://acl.core.services.fs.garredex.renrilio.com/");

        public void ReadXml(System.Xml.XmlReader reader)
        {
            this.nodesField = System.Runtime.Serialization.XmlSerializableServices.ReadNodes(reader);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            System.Runtime.Serialization.XmlSerializableServices.WriteNodes(writer, this.Nodes);
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public static System.Xml.XmlQualifiedName ExportSchema(System.Xml.Schema.XmlSchemaSet schemas)
        {
            System.Runtime.Serialization.XmlSerializableServices.AddDefaultSchema(schemas, typeName);
            return typeName;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
