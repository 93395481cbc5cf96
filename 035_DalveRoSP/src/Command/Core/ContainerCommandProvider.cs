/*
 * Computes which commands are active for one target node and sends a chosen command either to the
 * command service or straight to the node. A refresh first updates the navigation and search
 * providers and stores the node. It then takes the node's candidate actions, trims them by mode
 * and by whether a command service exists, and lets the optional extender adjust them. Finally it
 * activates those commands and the navigation and search sub-commands. Execution uses the stored
 * node once and clears it, so another refresh must come before the next execution.
 */
using System;
using System.Collections.ObjectModel;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.Library.Work;
using DalveRo.Library.Model;

namespace DalveRo.SP.Command.Core
{
	internal sealed class ContainerCommandProvider : CommandProviderBase, IContainerCommandProvider
	{
		private readonly INavigationCommandProvider fNavigationCommandProvider;
		private readonly ISearchCommandProvider fSearchCommandProvider;
		private IXNodeViewModel fTargetNode;

		public ContainerCommandProvider(IContainerCommandFactory commandFactory, INavigationCommandProvider navigationCommandProvider, ISearchCommandProvider searchCommandProvider)
			: base(commandFactory)
		{
			fNavigationCommandProvider = navigationCommandProvider;
			fSearchCommandProvider = searchCommandProvider;
		}

		#region Implementation #### - ICommandProvider

		/// <summary>
		/// Set-only through the interface; it forwards to the inherited property that
		/// _PrepareCandidateActions calls after its own trimming.
		/// </summary>
		Action<IXNodeViewModel, CommandMode, ActionKeySet> IContainerCommandProvider.CandidateCommandsExtender
		{
			set { CandidateCommandsExtender = value; }
		}

		/// <summary>
		/// The sub-providers are refreshed before activation, so the navigation and search lists
		/// read by _ActivateNavigationCommands and _ActivateExecuteSearchCommands match this node.
		/// </summary>
		protected override void _RefreshCommandStatesCore(IXNodeViewModel node, CommandMode mode)
		{
			fNavigationCommandProvider.RefreshCommandStates(node, mode);
			fSearchCommandProvider.RefreshCommandStates(node, mode);
			fTargetNode = node;
			_RefreshActiveCommands(mode);
		}


		protected override void _ExecuteCommandCore(int actionKey)
		{
			// With no stored node, either because no refresh happened or because one command
			// already ran, execution does nothing.
			if (fTargetNode != null)
			{
				if (_CommandService == null)
				{
					fTargetNode.DoAction(actionKey);
				}
				else if (ActionKey.IsCopyMoveAction(actionKey))
				{
					_CommandService.ExecuteCommand(new[] { fTargetNode }, actionKey);
				}
				else
				{
					// Only the listed keys go through the service, with the node wrapped in a
					// one-element array. Any other key, for example 13, goes to the node's own
					// DoAction.
					switch (actionKey)
					{
						case 17:
						case 1008:
						case 1021:
						case 1022:
						case 1023:
						case 1063:
						case 1064:
						case 1100:
							_CommandService.ExecuteCommand(new[] { fTargetNode }, actionKey);
							break;
						default:
							fTargetNode.DoAction(actionKey);
							break;
					}
				}
				fTargetNode = null;
			}
		}

		#endregion

		#region Implementation

		private void _RefreshActiveCommands(CommandMode mode)
		{
			if (fTargetNode != null)
			{
				var candidates = _PrepareCandidateActions(mode);
				_AdjustCandidateActions(candidates);
				_ActivateCommands(candidates);
				_ActivateNavigationCommands();
				_ActivateExecuteSearchCommands();
			}
		}

		private void _AdjustCandidateActions(ActionKeySet actions)
		{
			if (_CommandService == null)
			{
				// Keys 17 and 1100 go only through the service, so without a service they are
				// dropped from the candidates.
				actions.RemoveAction(17);

				actions.RemoveAction(1100);
			}
		}

		private ActionKeySet _PrepareCandidateActions(CommandMode mode)
		{
			var candidates = fTargetNode.CandidateActions;

			// Outside Collection mode, keys 1022, 1023, 1063 and 1064 are removed. The extender
			// runs afterwards, so it sees the trimmed set and can still change it.
			if (mode != CommandMode.Collection)
			{
				candidates.RemoveAction(1022);
				candidates.RemoveAction(1023);
				candidates.RemoveAction(1063);
				candidates.RemoveAction(1064);
			}

			if (CandidateCommandsExtender != null)
			{
				CandidateCommandsExtender(fTargetNode, mode, candidates);
			}

			return candidates;
		}

		private void _ActivateNavigationCommands()
		{
			_ActivateSubCommands(30, fNavigationCommandProvider.NavigateToCommands);

			_ActivateSubCommands(35, fNavigationCommandProvider.CollapseCommands);
		}

		private void _ActivateExecuteSearchCommands()
		{
			_ActivateSubCommands(73, fSearchCommandProvider.ActiveCommands);
		}

		#endregion
	}
}
