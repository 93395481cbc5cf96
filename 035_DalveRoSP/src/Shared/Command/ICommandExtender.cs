/*
 * Two hooks with one signature (a node, a command mode and an ActionKeySet), one for container
 * candidates and one for node candidates.
 */
using DalveRo.Library.Work;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Command
{
    internal interface ICommandExtender
    {
        void ExtendContainerCandidateCommands(IXNodeViewModel node, CommandMode mode, ActionKeySet actions);
        void ExtendNodeCandidateCommands(IXNodeViewModel node, CommandMode mode, ActionKeySet actions);
    }
}
