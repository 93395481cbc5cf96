/*
 * Declares the service contract that the client channel is typed on: seven request-reply
 * operations, each taking one wrapped request message and returning its matching response,
 * serialized with XmlSerializer.
 */
namespace Renrilio.Garredex.FS.Services.Search {
    using System;
    using Renrilio.Garredex.FS.DataModel.Core.Query;
    using Renrilio.Garredex.FS.DataModel.Core;


    /// <summary>
    /// ConfigurationName links this contract to endpoint entries in the application configuration,
    /// so the client constructors that take an endpoint configuration name depend on it.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", ConfigurationName="SearchServicePort")]
    public interface SearchServicePort {
        
        /// <summary>
        /// An empty Action with ReplyAction "*" sends no specific SOAP action and accepts any reply
        /// action; the known-type attributes register RepositoryQueryExecution and QueryExecution
        /// with the serializer.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RepositoryQueryExecution))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(QueryExecution))]
        executeResponse execute(executeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getFacetsResponse getFacets(getFacetsRequest request);
        
        /// <summary>
        /// Unlike the other query operations, stopSearch sends no options, only the query and the
        /// execution.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        stopSearchResponse stopSearch(stopSearchRequest request);

        
        /// <summary>
        /// The reply holds an array; GetRepositoryList copies it into a List, or returns null when
        /// no array came back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getRepositoryListResponse getRepositoryList(getRepositoryListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getClustersResponse getClusters(getClustersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getSubclustersResponse getSubclusters(getSubclustersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getResultsPropertiesResponse getResultsProperties(getResultsPropertiesRequest request);
    }
}
