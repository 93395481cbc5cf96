namespace Renrilio.Garredex.FS.Services.Search {
    using System;
    using System.Xml.Serialization;
    using Renrilio.Garredex.FS.DataModel.Core.Query;
    using Renrilio.Garredex.FS.DataModel.Core;
    using Renrilio.Garredex.FS.Runtime.Context;
    using System.Collections.Generic;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="execute", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class executeRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Query query;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryExecution execution;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public executeRequest() {
        }
        
        public executeRequest(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.query = query;
            this.execution = execution;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="executeResponse", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class executeResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryResult @return;
        
        public executeResponse() {
        }
        
        public executeResponse(QueryResult @return) {
            this.@return = @return;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="getFacets", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getFacetsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Query query;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryExecution execution;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public getFacetsRequest() {
        }
        
        public getFacetsRequest(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.query = query;
            this.execution = execution;
            this.options = options;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="getFacetsResponse", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getFacetsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryFacet @return;
        
        public getFacetsResponse() {
        }
        
        public getFacetsResponse(QueryFacet @return) {
            this.@return = @return;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="stopSearch", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class stopSearchRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Query query;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryExecution execution;
        
        public stopSearchRequest() {
        }
        
        public stopSearchRequest(Query query, QueryExecution execution) {
            this.query = query;
            this.execution = execution;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="stopSearchResponse", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class stopSearchResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryStatus @return;
        
        public stopSearchResponse() {
        }
        
        public stopSearchResponse(QueryStatus @return) {
            this.@return = @return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRepositoryList", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getRepositoryListRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public getRepositoryListRequest() {
        }
        
        public getRepositoryListRequest(Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRepositoryListResponse", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getRepositoryListResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Repository[] @return;
        
        public getRepositoryListResponse() {
        }
        
        public getRepositoryListResponse(Repository[] @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getClusters", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getClustersRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Query query;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryExecution execution;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
        
        public getClustersRequest() {
        }

        public getClustersRequest(Query query, QueryExecution execution, OperationOptions options) {
            this.query = query;
            this.execution = execution;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getClustersResponse", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getClustersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryCluster @return;
        
        public getClustersResponse() {
        }
        
        public getClustersResponse(QueryCluster @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getSubclusters", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getSubclustersRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectIdentitySet objectsToClusterize;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Query query;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryExecution execution;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OperationOptions options;
        
        public getSubclustersRequest() {
        }

        public getSubclustersRequest(ObjectIdentitySet objectsToClusterize, Query query, QueryExecution execution, OperationOptions options) {
            this.objectsToClusterize = objectsToClusterize;
            this.query = query;
            this.execution = execution;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getSubclustersResponse", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getSubclustersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryCluster @return;
        
        public getSubclustersResponse() {
        }

        public getSubclustersResponse(QueryCluster @return) {
            this.@return = @return;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResultsProperties", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getResultsPropertiesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectIdentitySet forClustersObjects;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Query query;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QueryExecution execution;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public OperationOptions options;
        
        public getResultsPropertiesRequest() {
        }

        public getResultsPropertiesRequest(ObjectIdentitySet forClustersObjects, Query query, QueryExecution execution, OperationOptions options) {
            this.forClustersObjects = forClustersObjects;
            this.query = query;
            this.execution = execution;
            this.options = options;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getResultsPropertiesResponse", WrapperNamespace="http://search.services.fs.garredex.renrilio.com/", IsWrapped=true)]
    public class getResultsPropertiesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataPackage @return;
        
        public getResultsPropertiesResponse() {
        }

        public getResultsPropertiesResponse(DataPackage @return) {
            this.@return = @return;
        }
    }

    /// <summary>
    ///   This interface describes the API that is used to search content in different ways.
    /// </summary>
    public interface ISearchService : IContextHolder {

        /// <summary>
        ///   Runs a query in a repository and returns the search hit information.
        ///   The search is determined by the given query object. 
        /// </summary>
        /// <param name="query">The query object that defines the query to run.</param>
        /// <param name="options">Operation options, can be null.</param>
        /// <param name="execution">QueryExecution object select where query will be executed and query execution options</param>
        /// <returns>QueryResult - a generic query result object.</returns>
        QueryResult Execute(Query query, QueryExecution execution, OperationOptions options);

        /// <summary>
        ///   Returns a QueryFacet object which represents tree like structured list of facets.
        /// </summary>
        /// <param name="query">The query object that defines the query to run.</param>
        /// <param name="options">Operation options, can be null.</param>
		/// <param name="execution">QueryExecution object select where query will be executed and query execution options</param>
        /// <returns>QueryFacet object hierachy.</returns>
        QueryFacet GetFacets(Query query, QueryExecution execution, OperationOptions options);

        /// <summary>
        ///   Stops execution of query on the repositories side that was run asynchronously.
        /// </summary>
        /// <param name="query">The query object, that represents query</param>
        /// <param name="execution">QueryExecution object select where query is executed</param>
        /// <returns>The status of the query.</returns>
        QueryStatus StopSearch(Query query, QueryExecution execution);

        /// <summary>
        /// Get list of repositories.
        /// </summary>
        /// <returns>List of repositories</returns>
        List<Repository> GetRepositoryList(OperationOptions options);

        /// <summary>
        ///   Runs a query in a repository and returns results in the form of clusters.
        /// </summary>
        /// <param name="query">The query object that defines the query to run.</param>
        /// <param name="options">Operation options, can be null.</param>
        /// <param name="execution">QueryExecution object select where query will be executed and query execution options</param>
        /// <returns>QueryCluster containing logical subclusters identifiers structured in hierarchical order</returns>
        QueryCluster GetClusters(Query query, QueryExecution execution, OperationOptions options);

        /// <summary>
        ///   Runs a reclustering query and returns results in the form of
        ///   the hierarchical structure of a sub clusters.
        /// </summary>
        /// <param name="objectsToClusterize">The objects that should be clusterized</param>
        /// <param name="query">The query object that defines the query to run.</param>
        /// <param name="options">Operation options, can be null.</param>
        /// <param name="execution">QueryExecution object select where query will be executed and query execution options</param>
        /// <returns>QueryCluster containing logical sub clusters identifiers structured in hierarchical order</returns>
        QueryCluster GetSubclusters(ObjectIdentitySet objectsToClusterize, Query query, QueryExecution execution, OperationOptions options);

        DataPackage GetResultsProperties(ObjectIdentitySet forClustersObjects, Query query, QueryExecution execution,
                                            OperationOptions options);    
    }


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class SearchServicePortClient : System.ServiceModel.ClientBase<SearchServicePort>, ISearchService, IContextHolder, SearchServicePort {
        
        public SearchServicePortClient() {
        }
        
        public SearchServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SearchServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SearchServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SearchServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        executeResponse SearchServicePort.execute(executeRequest request) {
            return base.Channel.execute(request);
        }

        [System.CLSCompliant(false)]
        public QueryResult execute(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            executeRequest inValue = new executeRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            executeResponse retVal = ((SearchServicePort)(this)).execute(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        getFacetsResponse SearchServicePort.getFacets(getFacetsRequest request) {
            return base.Channel.getFacets(request);
        }

        [CLSCompliant(false)]
        public QueryFacet getFacets(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getFacetsRequest inValue = new getFacetsRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getFacetsResponse retVal = ((SearchServicePort)(this)).getFacets(inValue);
            return retVal.@return;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        stopSearchResponse SearchServicePort.stopSearch(stopSearchRequest request) {
            return base.Channel.stopSearch(request);
        }
        
        [CLSCompliant(false)]
        public QueryStatus stopSearch(Query query, QueryExecution execution) {
            stopSearchRequest inValue = new stopSearchRequest();
            inValue.query = query;
            inValue.execution = execution;
            stopSearchResponse retVal = ((SearchServicePort)(this)).stopSearch(inValue);
            return retVal.@return;
        }

        getRepositoryListResponse SearchServicePort.getRepositoryList(getRepositoryListRequest request) {
            return base.Channel.getRepositoryList(request);
        }

        [CLSCompliant(false)]
        public Renrilio.Garredex.FS.DataModel.Core.Query.Repository[] getRepositoryList(Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getRepositoryListRequest inValue = new getRepositoryListRequest();
            inValue.options = options;
            getRepositoryListResponse retVal = ((SearchServicePort)(this)).getRepositoryList(inValue);
            return retVal.@return;
        }

        getClustersResponse SearchServicePort.getClusters(getClustersRequest request) {
            return base.Channel.getClusters(request);
        }
        
        [CLSCompliant(false)]
        public QueryCluster getClusters(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getClustersRequest inValue = new getClustersRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getClustersResponse retVal = ((SearchServicePort)(this)).getClusters(inValue);
            return retVal.@return;
        }
        
        getSubclustersResponse SearchServicePort.getSubclusters(getSubclustersRequest request) {
            return base.Channel.getSubclusters(request);
        }
        
        [CLSCompliant(false)]
        public QueryCluster getSubclusters(ObjectIdentitySet objectsToClusterize, Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getSubclustersRequest inValue = new getSubclustersRequest();
            inValue.objectsToClusterize = objectsToClusterize;
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getSubclustersResponse retVal = ((SearchServicePort)(this)).getSubclusters(inValue);
            return retVal.@return;
        }

        getResultsPropertiesResponse SearchServicePort.getResultsProperties(getResultsPropertiesRequest request) {
            return base.Channel.getResultsProperties(request);
        }
        
        [CLSCompliant(false)]
        public DataPackage getResultsProperties(ObjectIdentitySet forClustersObjects, Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getResultsPropertiesRequest inValue = new getResultsPropertiesRequest();
            inValue.forClustersObjects = forClustersObjects;
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getResultsPropertiesResponse retVal = ((SearchServicePort)(this)).getResultsProperties(inValue);
            return retVal.@return;
        }

        public QueryResult Execute(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            executeRequest inValue = new executeRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            executeResponse retVal = ((SearchServicePort)(this)).execute(inValue);
            return retVal.@return;
        }

        public QueryFacet GetFacets(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getFacetsRequest inValue = new getFacetsRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getFacetsResponse retVal = ((SearchServicePort)(this)).getFacets(inValue);
            return retVal.@return;
        }

        public QueryStatus StopSearch(Query query, QueryExecution execution) {
            stopSearchRequest inValue = new stopSearchRequest();
            inValue.query = query;
            inValue.execution = execution;
            stopSearchResponse retVal = ((SearchServicePort)(this)).stopSearch(inValue);
            return retVal.@return;
        }

        public List<Repository> GetRepositoryList(OperationOptions options) {
            getRepositoryListRequest inValue = new getRepositoryListRequest();
            inValue.options = options;
            getRepositoryListResponse retVal = ((SearchServicePort)(this)).getRepositoryList(inValue);
            return retVal.@return != null ? new List<Repository>(retVal.@return) : null;
        }

        public QueryCluster GetClusters(Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getClustersRequest inValue = new getClustersRequest();
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getClustersResponse retVal = ((SearchServicePort)(this)).getClusters(inValue);
            return retVal.@return;
        }

        public QueryCluster GetSubclusters(ObjectIdentitySet objectsToClusterize, Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getSubclustersRequest inValue = new getSubclustersRequest();
            inValue.objectsToClusterize = objectsToClusterize;
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getSubclustersResponse retVal = ((SearchServicePort)(this)).getSubclusters(inValue);
            return retVal.@return;
        }

        public DataPackage GetResultsProperties(ObjectIdentitySet forClustersObjects, Query query, QueryExecution execution, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options) {
            getResultsPropertiesRequest inValue = new getResultsPropertiesRequest();
            inValue.forClustersObjects = forClustersObjects;
            inValue.query = query;
            inValue.execution = execution;
            inValue.options = options;
            getResultsPropertiesResponse retVal = ((SearchServicePort)(this)).getResultsProperties(inValue);
            return retVal.@return;
        }
    }
}
