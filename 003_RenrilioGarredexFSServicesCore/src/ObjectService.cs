namespace Renrilio.Garredex.FS.Services.Core {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ObjectServicePortClient : System.ServiceModel.ClientBase<Renrilio.Garredex.FS.Services.Core.ObjectServicePort>, Renrilio.Garredex.FS.Services.Core.ObjectServicePort, Renrilio.Garredex.FS.Services.Core.IObjectService, Renrilio.Garredex.FS.Runtime.Context.IContextHolder {
        public ObjectServicePortClient() {
        }
        
        public ObjectServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ObjectServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ObjectServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ObjectServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        Renrilio.Garredex.FS.Services.Core.getResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.get(Renrilio.Garredex.FS.Services.Core.getRequest request) {
            return base.Channel.get(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage get(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.getRequest inValue = new Renrilio.Garredex.FS.Services.Core.getRequest();
            inValue.forObjects = forObjects;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.getResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).get(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.copyResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.copy(Renrilio.Garredex.FS.Services.Core.copyRequest request) {
            return base.Channel.copy(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage copy(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation, Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.copyRequest inValue = new Renrilio.Garredex.FS.Services.Core.copyRequest();
            inValue.fromObjects = fromObjects;
            inValue.targetLocation = targetLocation;
            inValue.modifyObjects = modifyObjects;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.copyResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).copy(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.deleteResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.delete(Renrilio.Garredex.FS.Services.Core.deleteRequest request) {
            return base.Channel.delete(request);
        }
        
        [System.CLSCompliant(false)]
        public void delete(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.deleteRequest inValue = new Renrilio.Garredex.FS.Services.Core.deleteRequest();
            inValue.objectsToDelete = objectsToDelete;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.deleteResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).delete(inValue);
        }
        
        Renrilio.Garredex.FS.Services.Core.createResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.create(Renrilio.Garredex.FS.Services.Core.createRequest request) {
            return base.Channel.create(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage create(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.createRequest inValue = new Renrilio.Garredex.FS.Services.Core.createRequest();
            inValue.dataPackage = dataPackage;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.createResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).create(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.updateResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.update(Renrilio.Garredex.FS.Services.Core.updateRequest request) {
            return base.Channel.update(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage update(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.updateRequest inValue = new Renrilio.Garredex.FS.Services.Core.updateRequest();
            inValue.dataPackage = dataPackage;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.updateResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).update(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.validateResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.validate(Renrilio.Garredex.FS.Services.Core.validateRequest request) {
            return base.Channel.validate(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.ValidationInfoSet validate(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage) {
            Renrilio.Garredex.FS.Services.Core.validateRequest inValue = new Renrilio.Garredex.FS.Services.Core.validateRequest();
            inValue.dataPackage = dataPackage;
            Renrilio.Garredex.FS.Services.Core.validateResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).validate(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.createPathResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.createPath(Renrilio.Garredex.FS.Services.Core.createPathRequest request) {
            return base.Channel.createPath(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity createPath(Renrilio.Garredex.FS.DataModel.Core.ObjectPath objectPath, string repositoryName) {
            Renrilio.Garredex.FS.Services.Core.createPathRequest inValue = new Renrilio.Garredex.FS.Services.Core.createPathRequest();
            inValue.objectPath = objectPath;
            inValue.repositoryName = repositoryName;
            Renrilio.Garredex.FS.Services.Core.createPathResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).createPath(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.moveResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.move(Renrilio.Garredex.FS.Services.Core.moveRequest request) {
            return base.Channel.move(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage move(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation sourceLocation, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation, Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.moveRequest inValue = new Renrilio.Garredex.FS.Services.Core.moveRequest();
            inValue.fromObjects = fromObjects;
            inValue.sourceLocation = sourceLocation;
            inValue.targetLocation = targetLocation;
            inValue.modifyObjects = modifyObjects;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.moveResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).move(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsResponse Renrilio.Garredex.FS.Services.Core.ObjectServicePort.getObjectContentUrls(Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsRequest request) {
            return base.Channel.getObjectContentUrls(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectContentSet[] getObjectContentUrls(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects) {
            Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsRequest inValue = new Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsRequest();
            inValue.forObjects = forObjects;
            Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).getObjectContentUrls(inValue);
            return retVal.@return;
        }

        public Renrilio.Garredex.FS.DataModel.Core.DataPackage Get(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.getRequest inValue = new Renrilio.Garredex.FS.Services.Core.getRequest();
            inValue.forObjects = forObjects;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.getResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).get(inValue);
            return retVal.@return;
        }

        public Renrilio.Garredex.FS.DataModel.Core.DataPackage Copy(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation, Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.copyRequest inValue = new Renrilio.Garredex.FS.Services.Core.copyRequest();
            inValue.fromObjects = fromObjects;
            inValue.targetLocation = targetLocation;
            inValue.modifyObjects = modifyObjects;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.copyResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).copy(inValue);
            return retVal.@return;
        }

        public void Delete(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.deleteRequest inValue = new Renrilio.Garredex.FS.Services.Core.deleteRequest();
            inValue.objectsToDelete = objectsToDelete;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.deleteResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).delete(inValue);
        }

        public Renrilio.Garredex.FS.DataModel.Core.DataPackage Create(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.createRequest inValue = new Renrilio.Garredex.FS.Services.Core.createRequest();
            inValue.dataPackage = dataPackage;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.createResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).create(inValue);
            return retVal.@return;
        }

        public Renrilio.Garredex.FS.DataModel.Core.DataPackage Update(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.updateRequest inValue = new Renrilio.Garredex.FS.Services.Core.updateRequest();
            inValue.dataPackage = dataPackage;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.updateResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).update(inValue);
            return retVal.@return;
        }

        public Renrilio.Garredex.FS.DataModel.Core.ValidationInfoSet Validate(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage) {
            Renrilio.Garredex.FS.Services.Core.validateRequest inValue = new Renrilio.Garredex.FS.Services.Core.validateRequest();
            inValue.dataPackage = dataPackage;
            Renrilio.Garredex.FS.Services.Core.validateResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).validate(inValue);
            return retVal.@return;
        }

        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity CreatePath(Renrilio.Garredex.FS.DataModel.Core.ObjectPath objectPath, string repositoryName) {
            Renrilio.Garredex.FS.Services.Core.createPathRequest inValue = new Renrilio.Garredex.FS.Services.Core.createPathRequest();
            inValue.objectPath = objectPath;
            inValue.repositoryName = repositoryName;
            Renrilio.Garredex.FS.Services.Core.createPathResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).createPath(inValue);
            return retVal.@return;
        }

        public Renrilio.Garredex.FS.DataModel.Core.DataPackage Move(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation sourceLocation, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation, Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.moveRequest inValue = new Renrilio.Garredex.FS.Services.Core.moveRequest();
            inValue.fromObjects = fromObjects;
            inValue.sourceLocation = sourceLocation;
            inValue.targetLocation = targetLocation;
            inValue.modifyObjects = modifyObjects;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.moveResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).move(inValue);
            return retVal.@return;
        }

        public System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.ObjectContentSet> GetObjectContentUrls(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects) {
            Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsRequest inValue = new Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsRequest();
            inValue.forObjects = forObjects;
            Renrilio.Garredex.FS.Services.Core.getObjectContentUrlsResponse retVal = ((Renrilio.Garredex.FS.Services.Core.ObjectServicePort)(this)).getObjectContentUrls(inValue);
            return null != retVal.@return ? new System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.ObjectContentSet>(retVal.@return) : null;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="get", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public getRequest() {
        }
        
        public getRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.forObjects = forObjects;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage @return;
        
        public getResponse() {
        }
        
        public getResponse(Renrilio.Garredex.FS.DataModel.Core.DataPackage @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="copy", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class copyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public copyRequest() {
        }
        
        public copyRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation, Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.fromObjects = fromObjects;
            this.targetLocation = targetLocation;
            this.modifyObjects = modifyObjects;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="copyResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class copyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage @return;
        
        public copyResponse() {
        }
        
        public copyResponse(Renrilio.Garredex.FS.DataModel.Core.DataPackage @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="create", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class createRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public createRequest() {
        }
        
        public createRequest(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.dataPackage = dataPackage;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class createResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage @return;
        
        public createResponse() {
        }
        
        public createResponse(Renrilio.Garredex.FS.DataModel.Core.DataPackage @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="update", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class updateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public updateRequest() {
        }
        
        public updateRequest(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.dataPackage = dataPackage;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class updateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage @return;
        
        public updateResponse() {
        }
        
        public updateResponse(Renrilio.Garredex.FS.DataModel.Core.DataPackage @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="validate", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class validateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage;
        
        public validateRequest() {
        }
        
        public validateRequest(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage) {
            this.dataPackage = dataPackage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createPath", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class createPathRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectPath objectPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string repositoryName;
        
        public createPathRequest() {
        }
        
        public createPathRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectPath objectPath, string repositoryName) {
            this.objectPath = objectPath;
            this.repositoryName = repositoryName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="move", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class moveRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectLocation sourceLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public moveRequest() {
        }
        
        public moveRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet fromObjects, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation sourceLocation, Renrilio.Garredex.FS.DataModel.Core.ObjectLocation targetLocation, Renrilio.Garredex.FS.DataModel.Core.DataPackage modifyObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.fromObjects = fromObjects;
            this.sourceLocation = sourceLocation;
            this.targetLocation = targetLocation;
            this.modifyObjects = modifyObjects;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="moveResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class moveResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage @return;
        
        public moveResponse() {
        }
        
        public moveResponse(Renrilio.Garredex.FS.DataModel.Core.DataPackage @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getObjectContentUrls", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getObjectContentUrlsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects;
        
        public getObjectContentUrlsRequest() {
        }
        
        public getObjectContentUrlsRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects) {
            this.forObjects = forObjects;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getObjectContentUrlsResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public partial class getObjectContentUrlsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectContentSet[] @return;
        
        public getObjectContentUrlsResponse() {
        }
        
        public getObjectContentUrlsResponse(Renrilio.Garredex.FS.DataModel.Core.ObjectContentSet[] @return) {
            this.@return = @return;
        }
    }
}
