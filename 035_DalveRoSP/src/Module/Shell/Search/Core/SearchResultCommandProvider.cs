/*
 * Command provider for search results that delegates to one of two inner providers, chosen by the
 * current target node. Container view models get the container provider, any other node gets the
 * node provider, and there is none when there is no target. Configuration calls fan out to both
 * providers regardless of the target. The constructor also installs the command extender's node
 * hook on the node provider.
 */
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.Library.Work;
using Con = DalveRo.SP.Command;
using DalveRo.SP.Shared.Command;

namespace DalveRo.SP.Module.Shell.Search.Core
{
    internal sealed class SearchResultCommandProvider : CompositeCommandProviderBase, 
                                                        ISearchResultCommandProvider,
                                                        ICommandProvider
    {
        private readonly Con.IContainerCommandProvider fContainerCommandProvider;
        private readonly Con.INodeCommandProvider fNodeCommandProvider;

        public SearchResultCommandProvider(Con.IContainerCommandProvider containerCommandProvider,
                                           Con.INodeCommandProvider nodeCommandProvider,
                                           ICommandExtender commandExtender)
        {
            fContainerCommandProvider = containerCommandProvider;
            fNodeCommandProvider = nodeCommandProvider;
            // Assignment changes the injected node provider object itself; only node candidates
            // are extended, and the container provider gets no extender.
            nodeCommandProvider.CandidateCommandsExtender = commandExtender.ExtendNodeCandidateCommands;
        }

        protected override void _SetCommandServiceCore(ICommandService commandService)
        {
            // Both inner providers get the service, because either may become the active one when
            // the target node changes.
            fContainerCommandProvider.SetCommandService(commandService);

            fNodeCommandProvider.SetCommandService(commandService);
        }

        protected override void _ResetCommandStatesCore()
        {
            // Resets both inner providers, not only the one currently selected.
            fContainerCommandProvider.ResetCommandStates();

            fNodeCommandProvider.ResetCommandStates();
        }

        protected override ICommandProvider _CommandProviderCore
        {
            get
            {
                // The type test is false for null, so a null target falls through to the next
                // branch and yields null, meaning no provider.
                if (_TargetNode is IXContainerViewModel)
                {
                    return fContainerCommandProvider;
                }
                else if (_TargetNode == null)
                {
                    return null;
                }
                else
                {
                    return fNodeCommandProvider;
                }
            }
        }

        #region ICommandProvider

        /// <summary>
        /// Each explicit member below just forwards to the public base-class member of the same
        /// name.
        /// </summary>
        bool ICommandProvider.IsActionActive(int actionKey)
        {
            return IsActionActive(actionKey);
        }

        void ICommandProvider.SetCommandService(ICommandService commandService)
        {
            SetCommandService(commandService);
        }

        void ICommandProvider.RefreshCommandStates(IXNodeViewModel nodeViewModel,
                                                   CommandMode commandMode)
        {
            RefreshCommandStates(nodeViewModel,
                                 commandMode);
        }

        void ICommandProvider.RefreshCommandStates(System.Collections.Generic.IEnumerable<IXNodeViewModel> nodeViewModels,
                                                   CommandMode commandMode)
        {
            RefreshCommandStates(nodeViewModels,
                                 commandMode);
        }

        void ICommandProvider.ResetCommandStates()
        {
            ResetCommandStates();
        }

        void ICommandProvider.ExecuteCommand(int actionKey)
        {
            ExecuteCommand(actionKey);
        }

        System.Collections.ObjectModel.ObservableCollection<ICommandViewModel> ICommandProvider.ActiveCommands
        {
            get { return base.ActiveCommands; }
        }

        #endregion
    }
}
