/*
 * Picks either a container command provider or a node command provider, depending on the target
 * node. At construction, each provider's candidate-command extension is wired to the matching
 * method of the command extender. Setting the command service and resetting command states are
 * forwarded to both providers, whichever one is currently selected. The ICommandProvider members
 * are implemented explicitly by delegating to the base class versions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.Library.Work;
using DalveRo.SP.Command;
using DalveRo.SP.Shared.Command;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Shell.Site.Core
{
  sealed class SiteCommandProvider : CompositeCommandProviderBase, ISiteCommandProvider
  {
    public SiteCommandProvider(IContainerCommandProvider containerCommandProvider, INodeCommandProvider nodeCommandProvider, ICommandExtender commandExtender)
    {
      // Containers and plain nodes get separate extender methods, so each provider extends only
      // its own candidate commands.
      containerCommandProvider.CandidateCommandsExtender = commandExtender.ExtendContainerCandidateCommands;
      fContainerCommandProvider = containerCommandProvider;

      nodeCommandProvider.CandidateCommandsExtender = commandExtender.ExtendNodeCandidateCommands;
      fNodeCommandProvider = nodeCommandProvider;
    }

    protected override void _SetCommandServiceCore(ICommandService commandService)
    {
      fContainerCommandProvider.SetCommandService(commandService);
      fNodeCommandProvider.SetCommandService(commandService);
    }

    protected override void _ResetCommandStatesCore()
    {
      fContainerCommandProvider.ResetCommandStates();
      fNodeCommandProvider.ResetCommandStates();
    }

    protected override ICommandProvider _CommandProviderCore
    {
      get
      {
        // The container check comes first; any other non-null target uses the node provider, and
        // no target yields null.
        if (_TargetNode is IXContainerViewModel) return fContainerCommandProvider;
        if (_TargetNode != null) return fNodeCommandProvider;
        return null;
      }
    }

    /// <summary>
    /// These explicit implementations make the ICommandProvider interface calls reach the base
    /// class members.
    /// </summary>
    bool ICommandProvider.IsActionActive(int actionKey) { return base.IsActionActive(actionKey); }

    void ICommandProvider.SetCommandService(ICommandService commandService) { base.SetCommandService(commandService); }

    void ICommandProvider.RefreshCommandStates(IXNodeViewModel node, CommandMode mode) { base.RefreshCommandStates(node, mode); }

    void ICommandProvider.RefreshCommandStates(IEnumerable<IXNodeViewModel> nodes, CommandMode mode) { base.RefreshCommandStates(nodes, mode); }

    void ICommandProvider.ResetCommandStates() { base.ResetCommandStates(); }

    void ICommandProvider.ExecuteCommand(int actionKey) { base.ExecuteCommand(actionKey); }

    ObservableCollection<ICommandViewModel> ICommandProvider.ActiveCommands { get { return base.ActiveCommands; } }

    #region Fields
    private readonly ICommandProvider fContainerCommandProvider;
    private readonly ICommandProvider fNodeCommandProvider;
    #endregion
  }
}
