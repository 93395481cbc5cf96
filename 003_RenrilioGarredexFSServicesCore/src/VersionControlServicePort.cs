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

    [ServiceContractAttribute(Namespace = "http://core.services.fs.garredex.renrilio.com/", ConfigurationName = "VersionControlServicePort")]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface VersionControlServicePort
    {

        // CODEGEN: Generating message contract since the operation getCurrent is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getCurrentResponse getCurrent(getCurrentRequest request);

        // CODEGEN: Generating message contract since the operation checkin is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        checkinResponse checkin(checkinRequest request);

        // CODEGEN: Generating message contract since the operation checkout is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        checkoutResponse checkout(checkoutRequest request);

        // CODEGEN: Generating message contract since the operation cancelCheckout is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        cancelCheckoutResponse cancelCheckout(cancelCheckoutRequest request);

        // CODEGEN: Generating message contract since the operation getCheckoutInfo is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getCheckoutInfoResponse getCheckoutInfo(getCheckoutInfoRequest request);

        // CODEGEN: Generating message contract since the operation getVersionInfo is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getVersionInfoResponse getVersionInfo(getVersionInfoRequest request);

        // CODEGEN: Generating message contract since the operation deleteVersion is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        deleteVersionResponse deleteVersion(deleteVersionRequest request);

        // CODEGEN: Generating message contract since the operation deleteAllVersions is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        deleteAllVersionsResponse deleteAllVersions(deleteAllVersionsRequest request);
    }
}
