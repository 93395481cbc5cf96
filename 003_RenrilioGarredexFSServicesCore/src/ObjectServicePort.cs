namespace Renrilio.Garredex.FS.Services.Core
{
    using Renrilio.Garredex.FS.Runtime.Context;
    using Renrilio.Garredex.FS.DataModel.Core.Context;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Renrilio.Garredex.FS.DataModel.Core.Profiles;
    using Renrilio.Garredex.FS.Runtime;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [ServiceContractAttribute(Namespace = "http://core.services.fs.garredex.renrilio.com/", ConfigurationName = "ObjectServicePort")]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface ObjectServicePort
    {

        // CODEGEN: Generating message contract since the operation get is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getResponse get(getRequest request);

        // CODEGEN: Generating message contract since the operation copy is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        copyResponse copy(copyRequest request);

        // CODEGEN: Generating message contract since the operation delete is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        deleteResponse delete(deleteRequest request);

        // CODEGEN: Generating message contract since the operation create is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        createResponse create(createRequest request);

        // CODEGEN: Generating message contract since the operation update is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        updateResponse update(updateRequest request);

        // CODEGEN: Generating message contract since the operation validate is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        validateResponse validate(validateRequest request);

        // CODEGEN: Generating message contract since the operation createPath is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        createPathResponse createPath(createPathRequest request);

        // CODEGEN: Generating message contract since the operation move is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        moveResponse move(moveRequest request);

        // CODEGEN: Generating message contract since the operation getObjectContentUrls is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getObjectContentUrlsResponse getObjectContentUrls(getObjectContentUrlsRequest request);
    }
}
