/*
 * Wraps an existing node view model so it can appear as a separate item, while every member except
 * selection forwards to the wrapped node. Selection is kept in the proxy and raises change
 * notification through the NotificationObject base, so selecting the proxy leaves the source's
 * IsSelected untouched, and the reverse holds as well. Reads, actions, searches and tree edits all
 * reach the source, so their effects and results belong to the source. ChildListItemComparer
 * reaches through Source to compare the underlying nodes.
 */
namespace DalveRo.SP.Display.Browser.Core {
	using Library.Log;
	using Library.Model;
	using Library.Work;
	using Library.X;
	using System;
	using System.Collections.Generic;
	using System.Windows.Media.Imaging;
	using Wpf.Library.Base;
	using Wpf.Library.Packet;
	using Wpf.Library.ViewModel;

	internal sealed class XContainerViewModelProxy : NotificationObject, IXNodeViewModel
	{
		/// <summary>
		/// Required, because the constructor rejects null, and fixed for the proxy's lifetime;
		/// every delegating member relies on it being set.
		/// </summary>
		private readonly IXNodeViewModel fSource;
		private bool fIsSelected;

		public XContainerViewModelProxy(IXNodeViewModel source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			fSource = source;
		}

		/// <summary>
		/// Exposes the wrapped node so callers such as the child list comparer can work on the real
		/// node instead of the proxy.
		/// </summary>
		public IXNodeViewModel Source
		{
			get { return fSource; }
		}

		#region IXNodeViewModel Members

		public IXId Id
		{
			get { return fSource.Id; }
		}

		public IXNodeViewModel Parent
		{
			get { return fSource.Parent; }
			// Setting Parent writes through, so it reparents the source node itself, not just this
			// proxy.
			set { fSource.Parent = value; }
		}

		public IXNodeViewModel Root
		{
			get { return fSource.Root; }
		}

		public bool IsSelected
		{
			get { return fIsSelected; }
			// Stored only here through the base class SetValue; the source's own selection is
			// neither read nor changed.
			set { SetValue(ref fIsSelected, value, () => IsSelected); }
		}

		public bool IsWorkInProgress
		{
			get { return fSource.IsWorkInProgress; }
		}

		public object ViewData
		{
			get { return fSource.ViewData; }
		}

		public string Name
		{
			get { return fSource.Name; }
		}

		public string Hint
		{
			get { return fSource.Hint; }
		}

		public BitmapImage PrimaryIcon
		{
			get { return fSource.PrimaryIcon; }
		}

		public string PrimaryIconHint
		{
			get { return fSource.PrimaryIconHint; }
		}

		public BitmapImage SecondaryIcon
		{
			get { return fSource.SecondaryIcon; }
		}

		public string SecondaryIconHint
		{
			get { return fSource.SecondaryIconHint; }
		}

		public ActionKeySet CandidateActions
		{
			get { return fSource.CandidateActions; }
		}

		public IXIdPath CreateIdPath()
		{
			return fSource.CreateIdPath();
		}

		public string GetValue(string name)
		{
			return fSource.GetValue(name);
		}

		public bool HasValue(string value, IStringMatcher matcher)
		{
			return fSource.HasValue(value, matcher);
		}

		public void DoAction(int actionKey)
		{
			fSource.DoAction(actionKey);
		}

		public void DoAction(int actionKey, string arg)
		{
			fSource.DoAction(actionKey, arg);
		}

		public void DoAction(int actionKey, dynamic arg)
		{
			// With a dynamic argument, the call to the source is bound at run time, so the
			// source's overload is chosen by the argument's actual type.
			fSource.DoAction(actionKey, arg);
		}

		public void UpdateSelf(IXNodeViewModel aViewModel)
		{
			fSource.UpdateSelf(aViewModel);
		}

		public void Refresh()
		{
			fSource.Refresh();
		}

		public void Update(XNodeViewModelPacket packet)
		{
			fSource.Update(packet);
		}

		public void Remove()
		{
			fSource.Remove();
		}

		public void RemoveChild(IXNodeViewModel child)
		{
			fSource.RemoveChild(child);
		}

		public void CollapseAll()
		{
			fSource.CollapseAll();
		}

		public void UpdateDisplay()
		{
			fSource.UpdateDisplay();
		}

		public void Detach()
		{
			fSource.Detach();
		}

		public void CancelWork()
		{
			fSource.CancelWork();
		}

		public void Accept(IXNodeViewModelVisitor visitor)
		{
			fSource.Accept(visitor);
		}

		public IXNodeViewModel FindByHeadId(IXId xid)
		{
			return fSource.FindByHeadId(xid);
		}

		public IXNodeViewModel Find(Predicate<IXNodeViewModel> pred)
		{
			return fSource.Find(pred);
		}

		public IXNodeViewModel FindByIdPath(IXIdPath xIdPath)
		{
			return fSource.FindByIdPath(xIdPath);
		}

		public void FindChildNodeByIdPath(IXIdPath xIdPath, ObjectWrapper<IXNodeViewModel> result)
		{
			fSource.FindChildNodeByIdPath(xIdPath, result);
		}

		public IEnumerable<IXNodeViewModel> FindAllByHeadId(IXId xid)
		{
			return fSource.FindAllByHeadId(xid);
		}

		public bool MatchByHeadId(IXId xid)
		{
			return fSource.MatchByHeadId(xid);
		}

		public bool MatchByKey(IXId xid)
		{
			return fSource.MatchByKey(xid);
		}

		public int Compare(IXNodeViewModel other)
		{
			// Compares the source against other as given. Unlike in ChildListItemComparer, other
			// is not unwrapped here.
			return fSource.Compare(other);
		}

		public bool IsAncestorOf(IXId xid)
		{
			return fSource.IsAncestorOf(xid);
		}

		public bool IsAncestorOfOrSelf(IXId xid)
		{
			return fSource.IsAncestorOfOrSelf(xid);
		}

		public void Dump(IXLogger logger)
		{
			fSource.Dump(logger);
		}
		#endregion
	}
}
