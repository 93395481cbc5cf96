namespace Renrilio.Garredex.FS.Services.Core.Acl
{
    using Renrilio.Garredex.FS.Runtime.Context;

    using Renrilio.Garredex.FS.DataModel.Core.Context;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Renrilio.Garredex.FS.DataModel.Core.Profiles;
    using Renrilio.Garredex.FS.Runtime;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [ServiceContractAttribute(Namespace = "http://acl.core.services.fs.garredex.renrilio.com/", ConfigurationName = "AccessControlServicePort")]
    [XmlSerializerFormatAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface AccessControlServicePort {
        
        // CODEGEN: Generating message contract since the operation get is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action="", Name="ServiceException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action="", Name="CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        [return: MessageParameter(Name="return")]
        getResponse @get(getRequest request);
        
        // CODEGEN: Generating message contract since the operation delete is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action="", Name="ServiceException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action="", Name="CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        deleteResponse delete(deleteRequest request);
        
        // CODEGEN: Generating message contract since the operation create is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [FaultContractAttribute(typeof(CoreServiceException), Action="", Name="CoreServiceException")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action="", Name="ServiceException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [return: MessageParameter(Name="return")]
        createResponse create(createRequest request);
        
        // CODEGEN: Generating message contract since the operation update is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="", ReplyAction="*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action="", Name="ServiceException", Namespace="http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action="", Name="CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        [return: MessageParameter(Name="return")]
        updateResponse update(updateRequest request);
    }
}
