namespace Renrilio.Garredex.FS.Services.Core.Lifecycle
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using Renrilio.Garredex.FS.DataModel.Core.Lifecycle;
    using Renrilio.Garredex.FS.Runtime.Context;

    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0"), System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LifecycleServicePortClient : System.ServiceModel.ClientBase<Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort>, Renrilio.Garredex.FS.Services.Core.Lifecycle.ILifecycleService, Renrilio.Garredex.FS.Runtime.Context.IContextHolder, Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort
    {
        public LifecycleServicePortClient()
        {
        }
        
        public LifecycleServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public LifecycleServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public LifecycleServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public LifecycleServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        Renrilio.Garredex.FS.Services.Core.Lifecycle.executeResponse Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort.execute(Renrilio.Garredex.FS.Services.Core.Lifecycle.executeRequest request)
        {
            return base.Channel.execute(request);
        }
        
        [System.CLSCompliant(false)]
        public void execute(Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleOperation[] lifecycleOperations, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.executeRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.executeRequest();
            inValue.lifecycleOperations = lifecycleOperations;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.executeResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).execute(inValue);
        }
        
        Renrilio.Garredex.FS.Services.Core.Lifecycle.attachResponse Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort.attach(Renrilio.Garredex.FS.Services.Core.Lifecycle.attachRequest request)
        {
            return base.Channel.attach(request);
        }
        
        [System.CLSCompliant(false)]
        public void attach(Renrilio.Garredex.FS.DataModel.Core.Lifecycle.AttachLifecycleInfo[] lifecycleInfos, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.attachRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.attachRequest();
            inValue.lifecycleInfos = lifecycleInfos;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.attachResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).attach(inValue);
        }
        
        Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleResponse Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort.getLifecycle(Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleRequest request)
        {
            return base.Channel.getLifecycle(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleInfo[] getLifecycle(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleRequest();
            inValue.objectIds = objectIds;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).getLifecycle(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.Lifecycle.detachResponse Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort.detach(Renrilio.Garredex.FS.Services.Core.Lifecycle.detachRequest request)
        {
            return base.Channel.detach(request);
        }
        
        [System.CLSCompliant(false)]
        public void detach(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.detachRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.detachRequest();
            inValue.objectIds = objectIds;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.detachResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).detach(inValue);
        }
        
        public void Execute(System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleOperation> lifecycleOperations, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.executeRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.executeRequest();
            if ((lifecycleOperations != null))
            {
                inValue.lifecycleOperations = lifecycleOperations.ToArray();
            }
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.executeResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).execute(inValue);
        }
        
        public void Attach(System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Lifecycle.AttachLifecycleInfo> lifecycleInfos, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.attachRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.attachRequest();
            if ((lifecycleInfos != null))
            {
                inValue.lifecycleInfos = lifecycleInfos.ToArray();
            }
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.attachResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).attach(inValue);
        }
        
        public System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleInfo> GetLifecycle(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleRequest();
            inValue.objectIds = objectIds;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.getLifecycleResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).getLifecycle(inValue);
            return ((retVal.@return == null) 
                        ? null
                        : new System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleInfo>(((System.Collections.Generic.IEnumerable<Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleInfo>)(retVal.@return))));
        }
        
        public void Detach(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            Renrilio.Garredex.FS.Services.Core.Lifecycle.detachRequest inValue = new Renrilio.Garredex.FS.Services.Core.Lifecycle.detachRequest();
            inValue.objectIds = objectIds;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.Lifecycle.detachResponse retVal = ((Renrilio.Garredex.FS.Services.Core.Lifecycle.LifecycleServicePort)(this)).detach(inValue);
        }
    }

    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="execute", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class executeRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("lifecycleOperations", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleOperation[] lifecycleOperations;

        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public executeRequest()
        {
        }
        
        public executeRequest(Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleOperation[] lifecycleOperations, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            this.lifecycleOperations = lifecycleOperations;
            this.options = options;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="executeResponse", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class executeResponse
    {
        public executeResponse()
        {
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="attach", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class attachRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("lifecycleInfos", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Lifecycle.AttachLifecycleInfo[] lifecycleInfos;

        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public attachRequest()
        {
        }
        
        public attachRequest(Renrilio.Garredex.FS.DataModel.Core.Lifecycle.AttachLifecycleInfo[] lifecycleInfos, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            this.lifecycleInfos = lifecycleInfos;
            this.options = options;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="attachResponse", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class attachResponse
    {
        public attachResponse()
        {
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="getLifecycle", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getLifecycleRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds;

        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public getLifecycleRequest()
        {
        }
        
        public getLifecycleRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            this.objectIds = objectIds;
            this.options = options;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="getLifecycleResponse", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getLifecycleResponse
    {
        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleInfo[] @return;

        public getLifecycleResponse()
        {
        }
        
        public getLifecycleResponse(Renrilio.Garredex.FS.DataModel.Core.Lifecycle.LifecycleInfo[] @return)
        {
            this.@return = @return;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="detach", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class detachRequest
    {
        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds;

        [MessageBodyMemberAttribute(Namespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public detachRequest()
        {
        }
        
        public detachRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIds, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
        {
            this.objectIds = objectIds;
            this.options = options;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName="detachResponse", WrapperNamespace="http://lifecycle.core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class detachResponse
    {
        public detachResponse()
        {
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

        private static System.Xml.XmlQualifiedName typeName = new System.Xml.XmlQualifiedName("CoreServiceException", "http://lifecycle.core.services.fs.garredex.renrilio.com/");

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
