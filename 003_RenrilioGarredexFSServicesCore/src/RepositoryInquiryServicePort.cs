/*
 * Declares a WCF service contract with two request-response operations, getRepositoryList and
 * getRepositoryNameByObjectId; each is carried as a message contract whose result part is named
 * return and is serialized with XmlSerializer.
 */
namespace Renrilio.Garredex.FS.Services.Core
{
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Renrilio.Garredex.FS.Runtime;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    /// <summary>
    /// Namespace sets the XML namespace of this contract's messages, and ConfigurationName ties it
    /// to the endpoint configured under that name. Each operation declares two typed faults,
    /// ServiceException in the runtime namespace and CoreServiceException, so callers can catch
    /// either as a typed fault. Each operation also lists GroupingStrategy as a known type, which
    /// lets the serializer read and write that type inside these messages.
    /// </summary>
    [ServiceContractAttribute(Namespace = "http://core.services.fs.garredex.renrilio.com/", ConfigurationName = "RepositoryInquiryServicePort")]
    public interface RepositoryInquiryServicePort
    {

        // CODEGEN: Generating message contract since the operation getRepositoryList is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getRepositoryListResponse getRepositoryList(getRepositoryListRequest request);

        // CODEGEN: Generating message contract since the operation getRepositoryNameByObjectId is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getRepositoryNameByObjectIdResponse getRepositoryNameByObjectId(getRepositoryNameByObjectIdRequest request);
    }
}
