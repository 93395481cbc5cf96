/*
 * Declares lifecycle operations for implementers that are also IContextHolder; Execute and Attach
 * take lists, GetLifecycle and Detach take an ObjectIdentitySet, and every call takes
 * OperationOptions.
 */
namespace Renrilio.Garredex.FS.Services.Core.Lifecycle
{
    using System.Collections.Generic;
    using Renrilio.Garredex.FS.Runtime.Context;

    using Renrilio.Garredex.FS.DataModel.Core;
    using Renrilio.Garredex.FS.DataModel.Core.Lifecycle;

    public interface ILifecycleService : IContextHolder
    {
        void Execute(List<LifecycleOperation> lifecycleOperations, OperationOptions options);
        void Attach(List<AttachLifecycleInfo> lifecycleInfos, OperationOptions options);
        List<LifecycleInfo> GetLifecycle(ObjectIdentitySet objectIds, OperationOptions options);
        void Detach(ObjectIdentitySet objectIds, OperationOptions options);
    }
}
