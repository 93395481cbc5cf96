/*
 * Works out which node commands are active for the current selection and runs a chosen command
 * against that selection. A refresh first stores the selected nodes and lets the navigation
 * provider refresh for the first node. It then builds a set of action keys from the first node's
 * candidate actions, the selection size, the command mode, and the lock and version state of all
 * the nodes, and activates that set. Executing passes the stored nodes to the command service and
 * then clears them, so each execution relies on a refresh having happened first.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Work;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;


using ICommandProvider = DalveRo.Wpf.Library.Command.ICommandProvider;

namespace DalveRo.SP.Command.Core
{
    internal sealed class NodeCommandProvider : CommandProviderBase, INodeCommandProvider, ICommandProvider
    {
        #region fields.

        /// <summary>
        /// Supplies the NavigateTo and Collapse sub-command lists that are attached at the end of a
        /// non-busy refresh.
        /// </summary>
        private readonly INavigationCommandProvider fNavigationCommandProvider;
        /// <summary>
        /// Holds the selection from the last refresh. It is replaced on each refresh and emptied
        /// after each execution. Its first element drives the busy check and the initial candidate
        /// set.
        /// </summary>
        private readonly List<IXNodeViewModel> fTargetNodes = new List<IXNodeViewModel>();

        #endregion


        /// <summary>
        /// Instantiates a new instance of the <see cref="NodeCommandProvider"/> class.
        /// </summary>
        public NodeCommandProvider(INodeCommandFactory commandFactory,
                                   INavigationCommandProvider navigationCommandProvider)
            : base(commandFactory)
        {
            fNavigationCommandProvider = navigationCommandProvider;
        }


        protected override void _RefreshCommandStatesCore(IXNodeViewModel node, CommandMode mode)
        {
            // Wraps the single node in a one-element array so that both overloads share one path.
            _RefreshCommandStatesCore(new[] { node }, mode);
        }


        protected override void _RefreshCommandStatesCore(IEnumerable<IXNodeViewModel> nodes, CommandMode mode)
        {
            // Replaces the list rather than appending to it, so the previous selection is dropped
            // before the new one is evaluated.
            fTargetNodes.ReplaceRange(nodes);

            // The navigation provider is refreshed first, using only the first node, so its
            // NavigateTo and Collapse lists are current when they are activated later in this
            // refresh.
            fNavigationCommandProvider.RefreshCommandStates(_TargetNode, mode);
            _RefreshActiveCommands(mode);
        }


        protected override void _ExecuteCommandCore(int actionKey)
        {
            _CommandService.ExecuteCommand(fTargetNodes, actionKey);

            // Because the list is cleared here, a second execution without a new refresh passes an
            // empty list to the command service.
            fTargetNodes.Clear();
        }


        private bool _IsSingleTarget
        {
            get { return fTargetNodes.Count == 1; }
        }


        private IXNodeViewModel _TargetNode
        {
            // Returns null when the selection is empty. Callers check for an empty selection
            // before reading members of this node.
            get { return fTargetNodes.FirstOrDefault(); }
        }


        private void _ActivateAllCommands()
        {
            // Does nothing for an empty selection. Otherwise it activates a fixed set of keys,
            // whatever the mode or lock state.
            if (!fTargetNodes.IsEmpty())
            {
                var activeCommandKeys = new ActionKeySet(new[] {
                    ActionKeyCollection.RefreshView,
                    ActionKeyCollection.ViewVersions,

                    1000,
                    1001,
                    1002,
                    1003,
                    1004,
                    1005,
                    1006,
                    1007,

                    ActionKeyCollection.ExpandWithChildren,
                    1043,
                    ActionKeyCollection.ShowProgressList
                });

                _ActivateCommands(activeCommandKeys);
            }
        }


        private void _RefreshActiveCommands(CommandMode mode)
        {
            // Returns before any activation call, so an empty selection activates nothing here.
            if (fTargetNodes.IsEmpty())
            {
                return;
            }

            // Only the first node's busy flag is checked. When it is set, that node's own
            // candidate actions are activated as they are, with no mode, lock or navigation
            // additions.
            if (_TargetNode.IsWorkInProgress)
            {
                _RefreshActiveCommandsForBusyNode();
            }
            else
            {
                _RefreshActiveCommandsForNode(mode);
            }
        }


        private void _RefreshActiveCommandsForBusyNode()
        {
            var candidateActions = _TargetNode.CandidateActions;

            _ActivateCommands(candidateActions);
        }


        private void _RefreshActiveCommandsForNode(CommandMode mode)
        {
            var candidateActions = _CollectInitialCommands(mode);

            // Compare mode skips the lock and version rules entirely. It activates only the
            // initial set plus anything the extender adds.
            if (mode != CommandMode.Compare)
            {
                var locks = new XLockStatusCollection(fTargetNodes);
                var versions = new VersionCollection(fTargetNodes);
                _CollectMultiNodesCommands(locks, versions, candidateActions, mode);
            }

            // This optional hook receives the first node and the mode, and may change the set
            // before it is activated.
            if (CandidateCommandsExtender != null)
            {
                CandidateCommandsExtender(_TargetNode, mode, candidateActions);
            }

            _ActivateCommands(candidateActions);

            // Navigation sub-commands are attached after the main activation. The busy-node path
            // never reaches this step.
            _ActivateNavigationCommands();
        }


        private void _ActivateNavigationCommands()
        {
            _ActivateSubCommands(ActionKeyCollection.NavigateTo, fNavigationCommandProvider.NavigateToCommands);
            _ActivateSubCommands(ActionKeyCollection.Collapse, fNavigationCommandProvider.CollapseCommands);
        }


        private ActionKeySet _CollectInitialCommands(CommandMode mode)
        {
            // ExpandWithChildren is added only when exactly one node is selected, and
            // ShowProgressList only in Editable mode.
            var candidateActions = _TargetNode.CandidateActions;

            if (_IsSingleTarget)
            {
                candidateActions.Add(ActionKeyCollection.ExpandWithChildren);
            }

            if (mode == CommandMode.Editable)
            {
                candidateActions.Add(ActionKeyCollection.ShowProgressList);
            }

            return candidateActions;
        }


        private void _CollectMultiNodesCommands(XLockStatusCollection locks, VersionCollection versions, ActionKeySet actions, CommandMode mode)
        {
            // The four lock checks run in this order, and only the first one that matches adds
            // keys. A selection that matches none of them gets no lock-based keys.
            if (locks.AllMetaLock)
            {
                _AddCommandsForMetaLock(actions, mode);
            }
            else if (locks.AllMyLock)
            {
                _AddCommandsForMyLock(actions, mode);
            }
            else if (locks.AllMetaAndMyLock)
            {
                _AddCommandsForCmsOrMyLock(actions, mode);
            }
            else if (locks.AllNoLock)
            {
                _AddCommandsForNoLock(actions, versions, mode);
            }

            // This check runs independently of the branch above. When every node is either
            // unlocked or meta-locked and key 106 is present, 106 is swapped for 107. For example,
            // a set holding 106 ends up holding 107 instead.
            if (locks.AllNoLockAndMetaLock && actions.HasAction(106))
            {
                actions.RemoveAction(106);
                actions.Add(107);
            }
        }


        private void _AddCommandsForMetaLock(ActionKeySet actions, CommandMode mode)
        {
            // Adds the same keys as the my-lock case.
            actions.Add(1001);
            actions.Add(1002);

            _AddExtendedCommands(actions, mode);
        }


        private void _AddCommandsForMyLock(ActionKeySet actions, CommandMode mode)
        {
            actions.Add(1001);
            actions.Add(1002);

            _AddExtendedCommands(actions, mode);
        }


        private void _AddCommandsForCmsOrMyLock(ActionKeySet actions, CommandMode mode)
        {
            // Adds only 1002, without 1001.
            actions.Add(1002);

            _AddExtendedCommands(actions, mode);
        }


        private void _AddCommandsForNoLock(ActionKeySet actions, VersionCollection versions, CommandMode mode)
        {
            // The unlocked case is the only one that adds 1000 and the only one that also applies
            // the version rules.
            actions.Add(1000);

            _AddExtendedCommands(actions, mode);
            _AddExtendedVersionCommands(actions, versions, mode);
        }


        private void _AddExtendedCommands(ActionKeySet actions, CommandMode mode)
        {
            // Both extended keys require Editable mode. Key 1007 is added for any selection size,
            // while 1006 is added only for a single node. For example, two editable nodes get 1007
            // but not 1006.
            if (mode == CommandMode.Editable)
            {
                actions.Add(1007);

                if (_IsSingleTarget)
                {
                    actions.Add(1006);
                }
            }
        }


        private static void _AddExtendedVersionCommands(ActionKeySet actions,
                                                        VersionCollection versions,
                                                        CommandMode mode)
        {
            // Applies in Editable mode only. Key 1004 needs every node to be on a minor version,
            // and 1005 needs every node to be on a major version, so a mixed selection gets
            // neither.
            if (mode == CommandMode.Editable)
            {
                if (versions.AllMinorVersions)
                {
                    actions.Add(1004);
                }

                if (versions.AllMajorVersions)
                {
                    actions.Add(1005);
                }
            }
        }
    }
}
