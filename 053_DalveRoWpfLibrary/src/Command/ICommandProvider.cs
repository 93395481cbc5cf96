using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.Wpf.Library.Command
{
    /// <summary>
    /// Offers the commands that fit the nodes it was last refreshed for, and runs them on those
    /// nodes.
    /// </summary>
    public interface ICommandProvider
    {
        /// <summary>
        /// One collection for the provider's life, refilled on each refresh; a null entry
        /// separates two groups.
        /// </summary>
        ObservableCollection<ICommandViewModel> ActiveCommands { get; }

        bool IsActionActive(int actionKey);

        void SetCommandService(ICommandService commandService);

        void RefreshCommandStates(IXNodeViewModel node, CommandMode mode);

        void RefreshCommandStates(IEnumerable<IXNodeViewModel> nodes, CommandMode mode);

        void ResetCommandStates();

        void ExecuteCommand(int actionKey);
    }

    /// <summary>
    /// Builds a provider's commands; each one runs the action with its key.
    /// </summary>
    public interface ICommandFactory
    {
        IEnumerable<ICommandViewModel> CreateCommandCollection(Action<int> action);
    }

    /// <summary>
    /// Runs commands on nodes for a provider, where the owner handles them rather than the node.
    /// </summary>
    public interface ICommandService
    {
        void ExecuteCommand(IEnumerable<IXNodeViewModel> nodes, int actionKey);
    }

    /// <summary>
    /// A view model whose command states a view refreshes, e.g. before a context menu opens.
    /// </summary>
    public interface ICommandAware
    {
        void UpdateCommandStates(object target, CommandMode mode);
    }
}
