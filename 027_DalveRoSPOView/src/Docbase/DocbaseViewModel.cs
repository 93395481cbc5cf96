/*
 * Hosts a tree view model and a list view model side by side, routes pub/sub messages to them and
 * switches which of the two is shown. The subscriptions made in the constructor forward most
 * messages to the tree, the list or both. They do so only when one of those two children sent the
 * message, so messages from other view instances are dropped. Recent work sets are requested under
 * this model's own id, and the reply reaches both children only when it carries that id back.
 */
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Dnd;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View.Docbase.Messages;
using MsgShowItemTree  = DalveRo.SPO.View.Docbase.Messages.ShowObjectList;
using MsgShowList      = DalveRo.SPO.View.Docbase.Messages.ShowObjectTree;

namespace DalveRo.SPO.View.Docbase
{
	internal sealed class DocbaseViewModel : BindableBase, IPurgeable, IDocbaseViewModel
	{
		public DocbaseViewModel(IPubSub pubsub, ObjectTreeViewModel treeview, ObjectListViewModel listview)
		{
			fPubSub   = pubsub;
			fTreeView = treeview;
			fListView = listview;

			_Subscribe();

			fTreeView.NotifyContextChanged();
		}

		public void Purge()
		{
			fPubSub?.Purge();
			fTreeView?.Purge();
			fListView?.Purge();
			this.Nullify();
		}

		public object TreeView => fTreeView;
		public object ListView => fListView;

		public bool IsTreeViewVisible
		{
			get  => fIsTreeViewVisible;
			set
			{
				if (SetProperty(ref fIsTreeViewVisible, value))
				{
					OnPropertyChanged(nameof(IsTreeViewVisible));
				}
			}
		}

		public bool IsSenderOf(Message m)
		{
			return fTreeView.IsSenderOf(m) || fListView.IsSenderOf(m);
		}

		public void Dispatch(Message m)
		{
			fTreeView.Dispatch(m);
			// Purging the work set brings the tree back into view, whatever was shown before.
			if (m is PurgeWorkSet)
			{
				IsTreeViewVisible = true;
			}
		}

		public void Configure(ObjectViewSetting setting)
		{
			fListView.Configure(setting);
		}

		public bool IsEmpty     => fTreeView.IsEmpty;
		public string WorkSetId => fTreeView.WorkSetId;

		public WorkSetData QueryWorkSet(string entryId)
		{
			return fTreeView.QueryWorkSet(entryId);
		}

		public ICommand OpenSiteActionsCommand => new DelegateCommand(_OpenSiteActions);

		private void _OpenSiteActions()
		{
			// The request carries fId as its source so that _Handle(RecentWorkSetsFetched) can
			// recognise the reply as its own.
			fPubSub.Publish(new FetchRecentWorkSets(fId, fTreeView.WorkSetId));
		}

		private void _Subscribe()
		{
			fPubSub.Subscribe<MsgShowItemTree> (_DispatchSelf)
				   .Subscribe<MsgShowList>     (_DispatchSelf)
				   .Subscribe<ContextChanged>  (_DispatchAll)
				   
				   .Subscribe<ProcessTree>     (_DispatchTree)
				   .Subscribe<GotoAncestor>    (_DispatchTree)
				   .Subscribe<CollapseAll>     (_DispatchTree)
				   .Subscribe<ZoomIn>          (_DispatchTree)
				   .Subscribe<RequestSync>     (_DispatchList)
				   .Subscribe<Refresh>         (_DispatchTree)
				   .Subscribe<RequestSelectEntry>(_DispatchTree)
				   .Subscribe<RequestSiteAction>(_DispatchTree)

				   .Subscribe<RequestExecuteAction>(_DispatchTree)

				   .Subscribe<LoadListContainer> (_DispatchList)

				   .Subscribe<RecentWorkSetsFetched>(_Handle);
		}

		/// <summary>
		/// Through the alias this overload receives ShowObjectList, so asking for the list
		/// refreshes the tree's context and then hides the tree.
		/// </summary>
		private void _Handle(MsgShowItemTree m)
		{
			fTreeView.NotifyContextChanged();
			IsTreeViewVisible = false;
		}

		private void _Handle(MsgShowList m)
		{
			fListView.NotifyContext();
			IsTreeViewVisible = true;
		}

		private void _Handle(RecentWorkSetsFetched e)
		{
			if (_FromSelf(e))
			{
				fTreeView.Dispatch(e);
				fListView.Dispatch(e);
			}
		}
	
		/// <summary>
		/// The dynamic argument makes the _Handle call pick its overload from the message's runtime
		/// type, so one method serves both show messages.
		/// </summary>
		private void _DispatchSelf(dynamic e)
		{
			if (e is Message m && IsSenderOf(m))
			{
				_Handle(e);
			}
		}

		/// <summary>
		/// ContextChanged goes to both children, and each side still applies its own sender check.
		/// </summary>
		private void _DispatchAll(dynamic e)
		{
			_DispatchTree(e);
			_DispatchList(e);
		}

		private void _DispatchTree(dynamic e)
		{
			if (e is Message m && IsSenderOf(m))
			{
				fTreeView.Dispatch(e);
			}
		}

		private void _DispatchList(dynamic e)
		{
			if (e is Message m && IsSenderOf(m))
			{
				fListView.Dispatch(e);
			}
		}

		private bool _FromSelf(Message src)
		{
			return fId == src.OriginalSource;
		}

		ObjectTreeViewModel fTreeView;
		ObjectListViewModel fListView;

		/// <summary>
		/// Identity stamped on outgoing requests and compared with OriginalSource to pick out
		/// replies.
		/// </summary>
		readonly string fId = "DocbaseViewModel".Id();
		IPubSub     fPubSub;

		bool        fIsTreeViewVisible = true;
	}
}
