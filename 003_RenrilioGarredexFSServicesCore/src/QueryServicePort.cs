namespace Renrilio.Garredex.FS.Services.Core
{
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Renrilio.Garredex.FS.Runtime;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [ServiceContractAttribute(Namespace = "http://core.services.fs.garredex.renrilio.com/", ConfigurationName = "QueryServicePort")]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface QueryServicePort
    {

        // CODEGEN: Generating message contract since the operation execute is neither RPC nor document wrapped.
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [FaultContractAttribute(typeof(Renrilio.Garredex.FS.Runtime.SerializableException), Action = "", Name = "SerializableException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [XmlSerializerFormatAttribute()]
        [ServiceKnownTypeAttribute(typeof(Renrilio.Garredex.FS.DataModel.Core.Query.GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        executeResponse execute(executeRequest request);
    }
}
