namespace Renrilio.Garredex.FS.Services.Core
{
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Renrilio.Garredex.FS.Runtime;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [ServiceContractAttribute(Namespace = "http://core.services.fs.garredex.renrilio.com/", ConfigurationName = "QueryStoreServicePort")]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface QueryStoreServicePort
    {

        // CODEGEN: Generating message contract since the operation listSavedQueries is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        listSavedQueriesResponse listSavedQueries(listSavedQueriesRequest request);

        // CODEGEN: Generating message contract since the operation loadSavedQuery is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        loadSavedQueryResponse loadSavedQuery(loadSavedQueryRequest request);

        // CODEGEN: Generating message contract since the operation saveQuery is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        saveQueryResponse saveQuery(saveQueryRequest request);
    }
}
