/*
 * Wraps another IXNodeViewModel and hands almost every member straight to it, so the wrapped
 * node's identity, tree links, display data, actions and searches all come from that source. Only
 * two members answer locally: IsSelected keeps its own flag with change notification through the
 * base class, and ApiData returns a new empty dictionary. The wrapped node is reachable through
 * Source.
 */
using System;
using System.Collections.Generic;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.Library.X;
using System.Windows.Media.Imaging;
using DalveRo.Library.Work;
using DalveRo.Library.Model;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Library.Log;

namespace DalveRo.SP.Display.Browser.Core
{
	/// <summary>
	/// Proxy that allows you to avoid direct XNodeViewModel inheritance.
	/// </summary>
	internal sealed class XNodeViewModelProxy : NotificationObject, IXNodeViewModel
	{
        /// <summary>
        /// Set once by the constructor and never null afterwards, so every forwarding member can
        /// call it without checks.
        /// </summary>
        private readonly IXNodeViewModel fSource;
        /// <summary>
        /// Selection belongs to the proxy alone, so selecting the proxy leaves the source's own
        /// IsSelected untouched, and the reverse also holds.
        /// </summary>
        private Boolean fIsSelected;

		public XNodeViewModelProxy(IXNodeViewModel source)
		{
			// Rejecting null here is what lets all forwarding members skip null checks.
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			fSource = source;
		}

		public IXNodeViewModel Source
		{
			get { return fSource; }
		}

		public IXId Id
		{
			get { return fSource.Id; }
		}

		public IXNodeViewModel Parent
		{
			get { return fSource.Parent; }
			// The setter writes through, so assigning the proxy's Parent re-parents the wrapped
			// node itself.
			set { fSource.Parent = value; }
		}

		public IXNodeViewModel Root
		{
			get { return fSource.Root; }
		}

		public Boolean IsSelected
		{
			get { return fIsSelected; }
			// SetValue receives the field by reference and an expression naming this property, so
			// the base class both stores the value and knows which property to report as changed.
			set { SetValue(ref fIsSelected, value, () => IsSelected); }
		}

        /// <summary>
        /// The proxy raises no notifications of its own for forwarded values such as this one; only
        /// IsSelected notifies through the proxy.
        /// </summary>
        public Boolean IsWorkInProgress
		{
			get { return fSource.IsWorkInProgress; }
		}

		public object ViewData
		{
			get { return fSource.ViewData; }
		}
        public IDictionary<string, string> ApiData
        {
            // A fresh empty dictionary is built on every read, and the source's ApiData is never
            // consulted, so anything added to the result is lost.
            get { return new Dictionary<string, string>(); }
        }

        public String Name
		{
			get { return fSource.Name; }
		}

		public String Hint
		{
			get { return fSource.Hint; }
		}

        public BitmapImage PrimaryIcon
		{
			get { return fSource.PrimaryIcon; }
		}

		public String PrimaryIconHint
		{
			get { return fSource.PrimaryIconHint; }
		}

        public BitmapImage SecondaryIcon
		{
			get { return fSource.SecondaryIcon; }
		}

		public String SecondaryIconHint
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

		public Boolean HasValue(string value, IStringMatcher matcher)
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

		public void DoAction(int actionKey, object arg)
		{
			// Casting to dynamic picks the source's overload from the argument's runtime type; for
			// example, a string passed here as object reaches DoAction(int, string) rather than
			// DoAction(int, object).
			fSource.DoAction(actionKey, (dynamic)arg);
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

		/// <summary>
		/// Searches run entirely in the source, and the proxy returns whatever nodes it finds
		/// without wrapping them.
		/// </summary>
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
			// The source fills the caller's wrapper directly; the proxy neither reads nor changes
			// it.
			fSource.FindChildNodeByIdPath(xIdPath, result);
		}

		public IEnumerable<IXNodeViewModel> FindAllByHeadId(IXId xid)
		{
			return fSource.FindAllByHeadId(xid);
		}

		public Boolean MatchByHeadId(IXId xid)
		{
			return fSource.MatchByHeadId(xid);
		}

		public Boolean MatchByKey(IXId xid)
		{
			return fSource.MatchByKey(xid);
		}

		public int Compare(IXNodeViewModel other)
		{
			return fSource.Compare(other);
		}

		public Boolean IsAncestorOf(IXId xid)
		{
			return fSource.IsAncestorOf(xid);
		}

		public Boolean IsAncestorOfOrSelf(IXId xid)
		{
			return fSource.IsAncestorOfOrSelf(xid);
		}

		public void Dump(IXLogger logger)
		{
			fSource.Dump(logger);
		}
	}
}
