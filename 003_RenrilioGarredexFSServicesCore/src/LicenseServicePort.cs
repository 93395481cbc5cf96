/*
 * Declares a WCF service contract with one operation, requestLicense, exchanged as a message
 * contract and formatted with XmlSerializer.
 */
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

    /// <summary>
    /// Namespace sets the XML namespace of the messages and ConfigurationName binds the contract to
    /// endpoint configuration; faults return either as ServiceException in the runtime namespace or
    /// as CoreServiceException under the fault name LicenseServiceException.
    /// </summary>
    [ServiceContractAttribute(Namespace = "http://core.services.fs.garredex.renrilio.com/", ConfigurationName = "LicenseServicePort")]
    public interface LicenseServicePort
    {

        // CODEGEN: Generating message contract since the operation requestLicense is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [FaultContractAttribute(typeof(CoreServiceException), Action = "", Name = "LicenseServiceException")]
        requestLicenseResponse requestLicense(requestLicenseRequest request);
    }
}
