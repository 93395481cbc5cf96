namespace Renrilio.Garredex.FS.Services.Search
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;


    [ServiceContractAttribute(Namespace="http://search.services.fs.garredex.renrilio.com/", ConfigurationName="SearchServicePort")]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface SearchServicePort
    {
        
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.Grouping))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingTree))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.RepositoryQueryExecution))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.QueryExecution))]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action="", Name="SerializableException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [return: MessageParameter(Name="return")]
        executeResponse execute(executeRequest request);
        
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.Grouping))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingTree))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action="", Name="SerializableException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [return: MessageParameter(Name="return")]
        getFacetsResponse getFacets(getFacetsRequest request);
        
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.Grouping))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingTree))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action="", Name="SerializableException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [return: MessageParameter(Name="return")]
        stopSearchResponse stopSearch(stopSearchRequest request);
        
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.Grouping))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingTree))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action="", Name="SerializableException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [return: MessageParameter(Name="return")]
        getRepositoryListResponse getRepositoryList(getRepositoryListRequest request);
        
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.Grouping))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingTree))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action="", Name="SerializableException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [return: MessageParameter(Name="return")]
        getClustersResponse getClusters(getClustersRequest request);
        
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.Grouping))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingTree))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action="", Name="SerializableException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [return: MessageParameter(Name="return")]
        getSubclustersResponse getSubclusters(getSubclustersRequest request);

        [OperationContractAttribute(Action="", ReplyAction="*")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.Grouping))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingTree))]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action="", Name="SerializableException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [return: MessageParameter(Name="return")]
        getResultsPropertiesResponse getResultsProperties(getResultsPropertiesRequest request);
    }
}
