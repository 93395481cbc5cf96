namespace Renrilio.Garredex.FS.Services.Core
{
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Renrilio.Garredex.FS.Runtime;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    /// <summary>
    /// Wire counterpart of ISchemaService, one operation per interface method with matching names
    /// in lower camel case. Every operation uses an empty Action with a wildcard ReplyAction, so
    /// requests are routed by the body element, not the action header. XmlSerializerFormat is
    /// applied per operation, so the request and response message contracts are serialized with
    /// XmlSerializer rather than DataContractSerializer; renaming their fields or elements changes
    /// the wire format. The only declared fault is SerializableException in the runtime namespace,
    /// unlike the inquiry port which declares ServiceException and CoreServiceException.
    /// GroupingStrategy is registered as a known type on every operation so it can be deserialized
    /// where a base type is declared. Each response part is named return through MessageParameter,
    /// which must match the service description or the reply will not bind. No GeneratedCode
    /// attribute is present, yet the shape follows the generated ports beside it.
    /// </summary>
    [ServiceContractAttribute(Namespace = "http://core.services.fs.garredex.renrilio.com/", ConfigurationName = "SchemaServicePort")]
    public interface SchemaServicePort
    {

        // CODEGEN: Generating message contract since the operation getTypeInfo is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getTypeInfoResponse getTypeInfo(getTypeInfoRequest request);

        // CODEGEN: Generating message contract since the operation getPropertyInfo is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getPropertyInfoResponse getPropertyInfo(getPropertyInfoRequest request);

        // CODEGEN: Generating message contract since the operation getRepositoryInfo is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getRepositoryInfoResponse getRepositoryInfo(getRepositoryInfoRequest request);

        // CODEGEN: Generating message contract since the operation getSchemaInfo is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getSchemaInfoResponse getSchemaInfo(getSchemaInfoRequest request);

        // CODEGEN: Generating message contract since the operation getTypeInfos is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getTypeInfosResponse getTypeInfos(getTypeInfosRequest request);

        // CODEGEN: Generating message contract since the operation getDynamicAssistValues is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getDynamicAssistValuesResponse getDynamicAssistValues(getDynamicAssistValuesRequest request);

        // CODEGEN: Generating message contract since the operation getValueAssistSnapshot is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getValueAssistSnapshotResponse getValueAssistSnapshot(getValueAssistSnapshotRequest request);
    }
}
