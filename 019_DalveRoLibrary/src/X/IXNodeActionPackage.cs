/*
 * Carries the inputs for a node action: the target id, task severity, work package, profile name
 * and the calling source.
 */
using DalveRo.Library.Work;

namespace DalveRo.Library.X
{
    public interface IXNodeActionPackage
    {
        IXId Id { get; set; }
        TaskSeverity TaskSeverity { get; set; }
        IWorkPackage WorkPackage { get; set; }
        string ProfileName { get; set; }

        // who calls this method
        object Source { get; set; }
    }
}
