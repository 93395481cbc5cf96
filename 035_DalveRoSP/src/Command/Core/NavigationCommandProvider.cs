/*
 * Splits a node's active commands into a navigate group and a collapse group by action key range,
 * and runs a chosen action on that node. A refresh stores the node, and the next execute calls
 * DoAction on it and then clears it.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Command.Core
{
    internal class NavigationCommandProvider : CommandProviderBase, INavigationCommandProvider
    {
        #region Private Instance Fields

        private IXNodeViewModel fTargetNode;
        #endregion

        #region Public Instance Constructors

        public NavigationCommandProvider(INavigationCommandFactory commandFactory) : base(commandFactory)
        {
        }
        #endregion

        #region INavigationCommandProvider interface implementation

        public IEnumerable<ICommandViewModel> NavigateToCommands { get; private set; }

        public IEnumerable<ICommandViewModel> CollapseCommands { get; private set; }
        #endregion

        #region ICommandProvider members

        protected override void _RefreshCommandStatesCore(IXNodeViewModel node, CommandMode mode)
        {
            // Each refresh replaces the target, so execution acts on the node from the latest
            // refresh.
            fTargetNode = node;

            _ActivateCommands(node.CandidateActions);

            _RefreshNavigateToCommands();
            _RefreshCollapseCommands();
        }

        protected override void _ExecuteCommandCore(int actionKey)
        {
            if (fTargetNode != null)
            {
                fTargetNode.DoAction(actionKey);
                // Clearing the node means a second execute without a refresh in between does
                // nothing.
                fTargetNode = null;
            }
        }

        #endregion

        #region Private Instance Methods

        private void _RefreshNavigateToCommands()
        {
            // Keeps non-null commands with keys from NavTo to NavRelInline inclusive. The query is
            // deferred, so it filters the collection's contents at the time it is enumerated.
            NavigateToCommands = from c in ActiveCommands
                                 where c != null && c.ActionKey >= (int)NavigationCommandKey.NavTo &&
                c.ActionKey <= (int)NavigationCommandKey.NavRelInline
                                 select c;
        }

        private void _RefreshCollapseCommands()
        {
            // && binds tighter than ||, so null entries are always kept here, unlike in the
            // navigate group, together with keys from CollapseAll to SpinUp inclusive.
            CollapseCommands = from c in ActiveCommands
                               where c == null ||
                                  c.ActionKey >= (int)NavigationCommandKey.CollapseAll &&
                                  c.ActionKey <= (int)NavigationCommandKey.SpinUp
                               select c;
        }
        #endregion
    }
}
