/*
 * Add-in lifecycle: Initialize receives a service context and host view, and ShutDown ends it.
 */
using Renrilio.Garredex.FS.Runtime.Context;

namespace DalveRo.DS.Addin
{
    public interface IAddin
    {
        void Initialize(IServiceContext context, IHostView host);
        void ShutDown();
    }
}
