/*
 * Stands in for the children of a container that are not loaded yet. The private constructor
 * leaves Instance as the only object of this class. Each member returns null, false, an empty
 * value or itself, or does nothing, and setters discard what they are given. XContainerViewModel
 * recognises the placeholder by reference to Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Packet;

namespace DalveRo.Wpf.Library.ViewModel
{
    /// <summary>
    /// The placeholder child of a container whose children are not loaded: it gives the tree an
    /// expander and does nothing itself. One instance serves every container.
    /// </summary>
    public sealed class DummyXNodeViewModel : IXNodeViewModel
    {
        /// <summary>
        /// ShouldLoad, Nodes and RemoveChild in XContainerViewModel compare against this reference,
        /// so every container shares this one object.
        /// </summary>
        public static readonly DummyXNodeViewModel Instance = new DummyXNodeViewModel();

        private DummyXNodeViewModel()
        {
        }

        public IXId Id { get { return null; } }
        /// <summary>
        /// The setter ignores the value, so assigning a parent never ties the shared instance to
        /// one container.
        /// </summary>
        public IXNodeViewModel Parent { get { return null; } set { } }
        /// <summary>
        /// With no parent, it is its own root.
        /// </summary>
        public IXNodeViewModel Root { get { return this; } }
        /// <summary>
        /// Selecting it is discarded, so the placeholder never reports itself as selected.
        /// </summary>
        public bool IsSelected { get { return false; } set { } }
        public bool IsWorkInProgress { get { return false; } }
        public object ViewData { get { return null; } }
        public string Name { get { return string.Empty; } }
        public string Hint { get { return string.Empty; } }
        public BitmapImage PrimaryIcon { get { return null; } }
        public string PrimaryIconHint { get { return null; } }
        public BitmapImage SecondaryIcon { get { return null; } }
        public string SecondaryIconHint { get { return null; } }
        /// <summary>
        /// A new set is returned on each read, as the interface promises, so a caller that changes
        /// it affects no one else.
        /// </summary>
        public ActionKeySet CandidateActions { get { return new ActionKeySet(); } }
        /// <summary>
        /// Returns a new path object instead of one built from an id, since Id is null.
        /// </summary>
        public IXIdPath CreateIdPath() { return new XIdPath(); }
        public string GetValue(string name) { return null; }
        public bool HasValue(string value, IStringMatcher matcher) { return false; }
        public void DoAction(int actionKey) { }
        public void DoAction(int actionKey, string arg) { }
        public void DoAction(int actionKey, object arg) { }
        public void UpdateSelf(IXNodeViewModel viewModel) { }
        public void Refresh() { }
        public void Update(XNodeViewModelPacket packet) { }
        public void Remove() { }
        public void RemoveChild(IXNodeViewModel child) { }
        public void CollapseAll() { }
        public void UpdateDisplay() { }
        public void Detach() { }
        public void CancelWork() { }
        public void Accept(IXNodeViewModelVisitor visitor) { }
        public IXNodeViewModel FindByHeadId(IXId xid) { return null; }
        public IXNodeViewModel Find(Predicate<IXNodeViewModel> pred) { return null; }
        public IXNodeViewModel FindByIdPath(IXIdPath xIdPath) { return null; }
        /// <summary>
        /// Writes null into the wrapper, so a caller never keeps a value left over from an earlier
        /// search.
        /// </summary>
        public void FindChildNodeByIdPath(IXIdPath xIdPath, ObjectWrapper<IXNodeViewModel> result) { result.Value = null; }
        public IEnumerable<IXNodeViewModel> FindAllByHeadId(IXId xid) { return Enumerable.Empty<IXNodeViewModel>(); }
        public bool MatchByHeadId(IXId xid) { return false; }
        public bool MatchByKey(IXId xid) { return false; }
        /// <summary>
        /// Returns -1 for every other node, so it sorts ahead of any of them.
        /// </summary>
        public int Compare(IXNodeViewModel other) { return -1; }
        public bool IsAncestorOf(IXId xid) { return false; }
        public bool IsAncestorOfOrSelf(IXId xid) { return false; }
        public void Dump(IXLogger logger) { }
    }
}
