namespace Renrilio.Garredex.FS.Services.Core {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryServicePortClient : System.ServiceModel.ClientBase<QueryServicePort>, IQueryService, Renrilio.Garredex.FS.Runtime.Context.IContextHolder, QueryServicePort {
        
        public QueryServicePortClient() {
        }

        public QueryServicePortClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public QueryServicePortClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public QueryServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public QueryServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        executeResponse Renrilio.Garredex.FS.Services.Core.QueryServicePort.execute(executeRequest request) {
            return base.Channel.execute(request);
        }

        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.QueryResult execute(Renrilio.Garredex.FS.DataModel.Core.Query.Query query, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            executeRequest inValue = new executeRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            executeResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryServicePort)(this)).execute(inValue);
            return retVal.@return;
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.Query.QueryResult Execute(Renrilio.Garredex.FS.DataModel.Core.Query.Query query, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            executeRequest inValue = new executeRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            executeResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryServicePort)(this)).execute(inValue);
            return retVal.@return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="execute", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class executeRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("query", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.Query query;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("execution", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution execution;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("options", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public executeRequest() {
        }
        
        public executeRequest(Renrilio.Garredex.FS.DataModel.Core.Query.Query query, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.query = query;
            this.execution = execution;
            this.options = options;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="executeResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class executeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.QueryResult @return;
        
        public executeResponse() {
        }
        
        public executeResponse(Renrilio.Garredex.FS.DataModel.Core.Query.QueryResult @return) {
            this.@return = @return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryStoreServicePortClient : System.ServiceModel.ClientBase<QueryStoreServicePort>, IQueryStoreService, Renrilio.Garredex.FS.Runtime.Context.IContextHolder, QueryStoreServicePort {
        
        public QueryStoreServicePortClient() {
        }
        
        public QueryStoreServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public QueryStoreServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public QueryStoreServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public QueryStoreServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        Renrilio.Garredex.FS.Services.Core.listSavedQueriesResponse Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort.listSavedQueries(Renrilio.Garredex.FS.Services.Core.listSavedQueriesRequest request) {
            return base.Channel.listSavedQueries(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage listSavedQueries(string repository, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.Query.SavedQueryFilter filter, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.listSavedQueriesRequest inValue = new Renrilio.Garredex.FS.Services.Core.listSavedQueriesRequest();
            inValue.repository = repository;
            inValue.exec = exec;
            inValue.filter = filter;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.listSavedQueriesResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort)(this)).listSavedQueries(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.loadSavedQueryResponse Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort.loadSavedQuery(Renrilio.Garredex.FS.Services.Core.loadSavedQueryRequest request) {
            return base.Channel.loadSavedQuery(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.SavedQuery loadSavedQuery(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity savedQueryId, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.loadSavedQueryRequest inValue = new Renrilio.Garredex.FS.Services.Core.loadSavedQueryRequest();
            inValue.savedQueryId = savedQueryId;
            inValue.exec = exec;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.loadSavedQueryResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort)(this)).loadSavedQuery(inValue);
            return retVal.@return;
        }
        
        Renrilio.Garredex.FS.Services.Core.saveQueryResponse Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort.saveQuery(Renrilio.Garredex.FS.Services.Core.saveQueryRequest request) {
            return base.Channel.saveQuery(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity saveQuery(Renrilio.Garredex.FS.DataModel.Core.DataObject @object, Renrilio.Garredex.FS.DataModel.Core.Query.RichQuery richQuery, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet results, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.saveQueryRequest inValue = new Renrilio.Garredex.FS.Services.Core.saveQueryRequest();
            inValue.@object = @object;
            inValue.richQuery = richQuery;
            inValue.exec = exec;
            inValue.results = results;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.saveQueryResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort)(this)).saveQuery(inValue);
            return retVal.@return;
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage ListSavedQueries(string repository, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.Query.SavedQueryFilter filter, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.listSavedQueriesRequest inValue = new Renrilio.Garredex.FS.Services.Core.listSavedQueriesRequest();
            inValue.repository = repository;
            inValue.exec = exec;
            inValue.filter = filter;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.listSavedQueriesResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort)(this)).listSavedQueries(inValue);
            return retVal.@return;
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.Query.SavedQuery LoadSavedQuery(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity savedQueryId, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.loadSavedQueryRequest inValue = new Renrilio.Garredex.FS.Services.Core.loadSavedQueryRequest();
            inValue.savedQueryId = savedQueryId;
            inValue.exec = exec;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.loadSavedQueryResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort)(this)).loadSavedQuery(inValue);
            return retVal.@return;
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity SaveQuery(Renrilio.Garredex.FS.DataModel.Core.DataObject @object, Renrilio.Garredex.FS.DataModel.Core.Query.RichQuery richQuery, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet results, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.saveQueryRequest inValue = new Renrilio.Garredex.FS.Services.Core.saveQueryRequest();
            inValue.@object = @object;
            inValue.richQuery = richQuery;
            inValue.exec = exec;
            inValue.results = results;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.saveQueryResponse retVal = ((Renrilio.Garredex.FS.Services.Core.QueryStoreServicePort)(this)).saveQuery(inValue);
            return retVal.@return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="listSavedQueries", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class listSavedQueriesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("repository", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string repository;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("exec", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("filter", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.SavedQueryFilter filter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("options", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public listSavedQueriesRequest() {
        }
        
        public listSavedQueriesRequest(string repository, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.Query.SavedQueryFilter filter, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.repository = repository;
            this.exec = exec;
            this.filter = filter;
            this.options = options;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="listSavedQueriesResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class listSavedQueriesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataPackage @return;
        
        public listSavedQueriesResponse() {
        }
        
        public listSavedQueriesResponse(Renrilio.Garredex.FS.DataModel.Core.DataPackage @return) {
            this.@return = @return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="loadSavedQuery", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class loadSavedQueryRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("savedQueryId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity savedQueryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("exec", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("options", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public loadSavedQueryRequest() {
        }
        
        public loadSavedQueryRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity savedQueryId, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.savedQueryId = savedQueryId;
            this.exec = exec;
            this.options = options;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="loadSavedQueryResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class loadSavedQueryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.SavedQuery @return;
        
        public loadSavedQueryResponse() {
        }
        
        public loadSavedQueryResponse(Renrilio.Garredex.FS.DataModel.Core.Query.SavedQuery @return) {
            this.@return = @return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="saveQuery", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class saveQueryRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("object", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.DataObject @object;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("richQuery", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.RichQuery richQuery;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("exec", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("results", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet results;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute("options", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public saveQueryRequest() {
        }
        
        public saveQueryRequest(Renrilio.Garredex.FS.DataModel.Core.DataObject @object, Renrilio.Garredex.FS.DataModel.Core.Query.RichQuery richQuery, Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution exec, Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet results, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.@object = @object;
            this.richQuery = richQuery;
            this.exec = exec;
            this.results = results;
            this.options = options;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="saveQueryResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class saveQueryResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity @return;
        
        public saveQueryResponse() {
        }
        
        public saveQueryResponse(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity @return) {
            this.@return = @return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class RepositoryInquiryServicePortClient : System.ServiceModel.ClientBase<RepositoryInquiryServicePort>, IRepositoryInquiryService, Renrilio.Garredex.FS.Runtime.Context.IContextHolder, RepositoryInquiryServicePort {
        
        public RepositoryInquiryServicePortClient() {
        }
        
        public RepositoryInquiryServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RepositoryInquiryServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RepositoryInquiryServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RepositoryInquiryServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        Renrilio.Garredex.FS.Services.Core.getRepositoryListResponse Renrilio.Garredex.FS.Services.Core.RepositoryInquiryServicePort.getRepositoryList(Renrilio.Garredex.FS.Services.Core.getRepositoryListRequest request) {
            return base.Channel.getRepositoryList(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.Repository[] getRepositoryList(Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.getRepositoryListRequest inValue = new Renrilio.Garredex.FS.Services.Core.getRepositoryListRequest();
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.getRepositoryListResponse retVal = ((Renrilio.Garredex.FS.Services.Core.RepositoryInquiryServicePort)(this)).getRepositoryList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdResponse Renrilio.Garredex.FS.Services.Core.RepositoryInquiryServicePort.getRepositoryNameByObjectId(Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdRequest request) {
            return base.Channel.getRepositoryNameByObjectId(request);
        }
        
        [System.CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet getRepositoryNameByObjectId(Renrilio.Garredex.FS.DataModel.Core.ObjectId[] objectIdList, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdRequest inValue = new Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdRequest();
            inValue.objectIdList = objectIdList;
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdResponse retVal = ((Renrilio.Garredex.FS.Services.Core.RepositoryInquiryServicePort)(this)).getRepositoryNameByObjectId(inValue);
            return retVal.@return;
        }
        
        public System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Query.Repository> GetRepositoryList(Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.getRepositoryListRequest inValue = new Renrilio.Garredex.FS.Services.Core.getRepositoryListRequest();
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.getRepositoryListResponse retVal = ((Renrilio.Garredex.FS.Services.Core.RepositoryInquiryServicePort)(this)).getRepositoryList(inValue);
            return retVal.@return != null ? new System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.Query.Repository>(retVal.@return) : null;
        }
        
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet GetRepositoryNameByObjectId(System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.ObjectId> objectIdList, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdRequest inValue = new Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdRequest();
            inValue.objectIdList = ((objectIdList != null) ? objectIdList.ToArray() : null);
            inValue.options = options;
            Renrilio.Garredex.FS.Services.Core.getRepositoryNameByObjectIdResponse retVal = ((Renrilio.Garredex.FS.Services.Core.RepositoryInquiryServicePort)(this)).getRepositoryNameByObjectId(inValue);
            return retVal.@return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRepositoryList", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getRepositoryListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("options", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public getRepositoryListRequest() {
        }
        
        public getRepositoryListRequest(Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.options = options;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRepositoryListResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getRepositoryListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.Repository[] @return;
        
        public getRepositoryListResponse() {
        }
        
        public getRepositoryListResponse(Renrilio.Garredex.FS.DataModel.Core.Query.Repository[] @return) {
            this.@return = @return;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRepositoryNameByObjectId", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getRepositoryNameByObjectIdRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("objectIdList", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectId[] objectIdList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("options", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

        public getRepositoryNameByObjectIdRequest() {
        }
        
        public getRepositoryNameByObjectIdRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectId[] objectIdList, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.objectIdList = objectIdList;
            this.options = options;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRepositoryNameByObjectIdResponse", WrapperNamespace="http://core.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getRepositoryNameByObjectIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet @return;
        
        public getRepositoryNameByObjectIdResponse() {
        }
        
        public getRepositoryNameByObjectIdResponse(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet @return) {
            this.@return = @return;
        }
    }
}
