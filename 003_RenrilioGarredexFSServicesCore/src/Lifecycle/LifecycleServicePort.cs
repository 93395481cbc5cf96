using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Runtime.Context;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace Renrilio.Garredex.FS.Services.Core.Lifecycle
{
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [ServiceContract(Namespace = "http://lifecycle.core.services.fs.garredex.renrilio.com/", ConfigurationName = "LifecycleServicePort")]
    public interface LifecycleServicePort
    {
        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        executeResponse execute(executeRequest request);

        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        attachResponse attach(attachRequest request);

        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        getLifecycleResponse getLifecycle(getLifecycleRequest request);

        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        detachResponse detach(detachRequest request);
    }
}
