/*
 * Declares the in-process virtual document operations: replacing a parent's children through a
 * list of child actions, reading a parent back, and creating or removing a snapshot, each steered
 * by operation options.
 */
using Renrilio.Garredex.FS.DataModel.Core.Vdm;
using Renrilio.Garredex.FS.Runtime.Context;
using System.Collections.Generic;

namespace Renrilio.Garredex.FS.Services.Core.Vdm
{
    /// <summary>
    /// Also extends IContextHolder, so any implementation must meet that contract too.
    /// </summary>
    public interface IVirtualDocumentService : IContextHolder
    {
        DataModel.Core.DataObject Update(DataModel.Core.DataObject parent, List<VdmChildrenActionInfo> children,
                                         DataModel.Core.OperationOptions options);

        DataModel.Core.DataObject Retrieve(DataModel.Core.ObjectIdentity parent, DataModel.Core.OperationOptions options);

        DataModel.Core.DataObject CreateSnapshot(DataModel.Core.ObjectIdentity parent, DataModel.Core.DataObject associate,
                                                DataModel.Core.OperationOptions options);
        void RemoveSnapshot(DataModel.Core.ObjectIdentity associate, DataModel.Core.OperationOptions options);
    }
}
