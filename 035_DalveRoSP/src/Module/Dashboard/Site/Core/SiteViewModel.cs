/*
 * Acts as the site dashboard's view model, holding the injected view manager, container tree, node
 * list and filter models and shutting them down together with itself. Initialize hands it the
 * dashboard request event, whose role is copied into this model and both collection models. When a
 * NodeCollectionSelectedEvent arrives over pub-sub, its action key and selected paths are written
 * back into that same request event, so the event also carries the result. The commands show help
 * or publish events asking for the search view or for closing the site view. Command state updates
 * go to the node list or the container tree depending on the target.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Module.Dashboard.Common;
using DalveRo.SP.Module.Dashboard.Event;
using DalveRo.SP.Module.Dashboard.Site.Event;
using DalveRo.SP.Module.Dashboard.Site.Filter;
using DalveRo.SP.Shared.Site;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site.Core
{
	internal sealed class SiteViewModel : ViewModelBase, ISiteViewModel, ICommandAware
	{
		private readonly IPubSub fPubSub;
		private readonly IInlineViewManager fViewManager;
		private readonly IContainerTreeViewModel fContainerTreeViewModel;
		private readonly INodeListViewModel fNodeListViewModel;
		private readonly IFilterViewModel fFilterViewModel;
		private bool fIsSelected;
		/// <summary>
		/// The event given to Initialize; it also serves as the result, receiving the action key
		/// and selected URLs. Initialize must run before any NodeCollectionSelectedEvent is
		/// handled, because the handler writes into it.
		/// </summary>
		private ShowDashboardRequestedEvent fResultEvent;
		private bool fSelectImages;

		public SiteViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IInlineViewManager viewManager, IContainerTreeViewModel containerTreeViewModel, INodeListViewModel nodeListViewModel, IFilterViewModel filterViewModel) : base(xspProvider, prismProvider)
		{
			fPubSub = _PubSub;
			fViewManager = viewManager;
			fContainerTreeViewModel = containerTreeViewModel;
			fNodeListViewModel = nodeListViewModel;
			fFilterViewModel = filterViewModel;

			_SubscribeEvents();
			_InitializeCommands();
		}

		public bool IsSelected
		{
			get { return fIsSelected; }
			set { SetValue(ref fIsSelected, value, () => IsSelected); }
		}

		public DashboardRole Role { get; private set; }

		public IInlineViewManager ViewManager
		{
			get { return fViewManager; }
		}

		public IContainerTreeViewModel ContainerCollection
		{
			get { return fContainerTreeViewModel ; }
		}

		public INodeListViewModel NodeCollection
		{
			get { return fNodeListViewModel ;}
		}

		public IFilterViewModel Filter
		{
			get { return fFilterViewModel; }
		}

		public ICommand HelpCommand { get; private set; }

		public ICommand ViewSearchCommand { get; private set; }

		public ICommand CancelCommand { get; private set; }

		/// <summary>
		/// The role is pushed into both collection models here, so all three share the role of the
		/// request.
		/// </summary>
		public void Initialize(ShowDashboardRequestedEvent evt)
		{
			fResultEvent = evt;
			Role = evt.Role;
			ContainerCollection.Role = Role;
			NodeCollection.Role = Role;
			fSelectImages = evt.SelectImages;
		}

		/// <summary>
		/// The base shuts down first, then each of the four injected parts in turn.
		/// </summary>
		protected override void _ShutDownCore()
		{
			base._ShutDownCore();
			fViewManager.ShutDown();
			fContainerTreeViewModel.ShutDown();
			fNodeListViewModel.ShutDown();
			fFilterViewModel.ShutDown();
		}

		private void _OnNodeCollectionSelected(NodeCollectionSelectedEvent evt)
		{
			fResultEvent.ActionKey = evt.ActionKey;
			// Only each id's Path is kept, replacing any earlier selection: two selected ids give
			// a two-element array of their paths.
			fResultEvent.SelectedUrls = evt.SelectedIds.Select(xid => xid.Path).ToArray();
		}

		private void _SubscribeEvents()
		{
			fPubSub.Subscribe<NodeCollectionSelectedEvent>(_OnNodeCollectionSelected);
		}

		private void _InitializeCommands()
		{
			HelpCommand= new DelegateCommand(() => _ShowHelp(HelpKey.BrowseSiteDashboardHelp));
			ViewSearchCommand = new DelegateCommand(() => _PubSub.Publish(new DashboardViewRequestedEvent(ViewMode.Search)));
			CancelCommand = new DelegateCommand(() => _PubSub.Publish(new SiteViewCloseRequestedEvent()));
		}

		/// <summary>
		/// A target that is not an IXNodeViewModel, null included, updates the node list; a node
		/// target updates the container tree instead.
		/// </summary>
		public void UpdateCommandStates(object target, CommandMode mode = CommandMode.Invalidate)
		{
			var viewModel = target as IXNodeViewModel;

			if (viewModel == null)
			{
				fNodeListViewModel.UpdateCommandStates(mode);
				return;				
			}

			fContainerTreeViewModel.UpdateCommandStates(viewModel, mode);
		}
	}
}
