/*
 * Builds the search commands for one target node. Each saved search plan that can apply to the
 * node's id path becomes a top-level command, sorted by plan name, with four sub-commands that
 * choose where results are shown. Refreshing command states records the target node. Running any
 * of these commands sends a search action carrying the plan id and host id to that node, then
 * clears the stored target.
 */
namespace DalveRo.SP.Command.Core {
	using Common;
	using Common.Model;
	using Common.Service;
	using Domain.Search;
	using Domain.Search.Plan;
	using Microsoft.Practices.Prism.Commands;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Wpf.Library.Command;
	using Wpf.Library.ViewModel;

	internal sealed class SearchCommandProvider : CommandProviderBase, ISearchCommandProvider {
		private readonly IL10NService fL10NService;
		private readonly ISearchPlanManager fSearchPlanManager;
		/// <summary>
		/// Node the current commands act on. It is set on each refresh and cleared after one search
		/// request, so a later command does nothing until the next refresh.
		/// </summary>
		private IXNodeViewModel fTargetNode;

		public SearchCommandProvider(IL10NService l10NService, ISearchPlanManager searchPlanManager) {
			fL10NService = l10NService;
			fSearchPlanManager = searchPlanManager;
		}

		#region CommandProviderBase Members
		protected override void _RefreshCommandStatesCore(IXNodeViewModel node, CommandMode mode) {
			this.fTargetNode = node;
			_InitializeActiveCommands(_CreateExecuteSearchPlanCommands());
		}
		#endregion

		private IEnumerable<ICommandViewModel> _CreateExecuteSearchPlanCommands()
		{
			var usablePlans =
				from p in fSearchPlanManager.SavedPlans
				where p.CanApplyTo(fTargetNode.Id.Path)
				select _CreateExecuteSearchPlanCommand(p);
			// Ordering uses the command view model's Name, which holds the plan name. ToArray runs
			// the query once, so the resulting set is fixed at refresh time.
			return usablePlans.OrderBy(p => p.Name).ToArray();
		}

		private ICommandViewModel _CreateExecuteSearchPlanCommand(ISearchPlan plan)
		{
			return new CommandViewModel((int)ActionKeys.Search)
			{
				Name = plan.Name,
				Command = new DelegateCommand(() => _RequestSearchPlan(plan.Id)),
			}.RefreshSubItems(_CreateSelectSearchResultHostCommands(plan)).Activate();
		}

		private IEnumerable<ICommandViewModel> _CreateSelectSearchResultHostCommands(ISearchPlan plan)
		{
			return new[]
			{
				SearchResultHostId.Control,
				SearchResultHostId.Embed,
				SearchResultHostId.Dialog,
				SearchResultHostId.Browser
			}.Select(hostId => _CreateSelectSearchResultHostCommand(plan, hostId, fL10NService[hostId]));
		}

		private ICommandViewModel _CreateSelectSearchResultHostCommand(ISearchPlan plan, SearchResultHostId hostId, string hostName)
		{
			return new CommandViewModel((int)ActionKeys.Search)
			{
				Name = hostName,
				Command = new DelegateCommand(() => _RequestSearchPlan(plan.Id, hostId))
			}.Activate();
		}

		private void _RequestSearchPlan(string planId, SearchResultHostId hostId = SearchResultHostId.Control)
		{
			if (fTargetNode != null)
			{
				// The argument is an anonymous object, so it binds to the DoAction overload whose
				// argument is typed dynamic, not the string one.
				var searchArg = new { Id = planId, HostId = hostId };
				fTargetNode.DoAction((int)ActionKeys.Search, searchArg);
				fTargetNode = null;
			}
		}

		#region ICommandProvider Memebrs
		bool ICommandProvider.IsActionActive(int b)
		{
			return IsActionActive(b);
		}

		void ICommandProvider.SetCommandService(ICommandService b)
		{
			SetCommandService(b);
		}

		void ICommandProvider.RefreshCommandStates(IXNodeViewModel b, CommandMode c)
		{
			RefreshCommandStates(b, c);
		}

		void ICommandProvider.RefreshCommandStates(IEnumerable<IXNodeViewModel> b, CommandMode c)
		{
			RefreshCommandStates(b, c);
		}

		void ICommandProvider.ResetCommandStates()
		{
			ResetCommandStates();
		}

		void ICommandProvider.ExecuteCommand(int b)
		{
			ExecuteCommand(b);
		}

		ObservableCollection<ICommandViewModel> ICommandProvider.ActiveCommands
		{
			get { return base.ActiveCommands; }
		}
		#endregion
	}
}
