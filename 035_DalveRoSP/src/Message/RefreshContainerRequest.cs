/*
 * Plain settable request to refresh a container, carrying its id, profile name, source object,
 * task severity and work package; nothing is validated or derived.
 */
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Message {
  internal sealed class RefreshContainerRequest : IRefreshContainerRequest, IXNodeActionPackage {
    public TaskSeverity TaskSeverity { get; set; } // TaskSeverity
    public IWorkPackage WorkPackage { get; set; } // WorkPackage
    public IXId Id { get; set; } // Id
    public string ProfileName { get; set; } // ProfileName
    public object Source { get; set; } // Source
  } // class - RefreshContainerRequest
} // namespace - DalveRo.SP.Message
