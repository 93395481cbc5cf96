using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.Wpf.Library.Model
{
    /// <summary>
    /// Which containers of a tree were expanded and which node was selected, as id paths.
    /// </summary>
    public interface IXContainerViewModelMemento
    {
        IEnumerable<IXIdPath> ExpandedIdPaths { get; }

        IXIdPath SelectedIdPath { get; }
    }

    /// <summary>
    /// What a sync did to a container's children: the view models it removed and added.
    /// </summary>
    public interface IXNodeViewModelCollectionSyncResult
    {
        /// <summary>
        /// The first added view model, or null.
        /// </summary>
        IXNodeViewModel AddedNode { get; }

        /// <summary>
        /// Does the same removals and additions to another list of the container's nodes.
        /// </summary>
        void ApplyTo(ICollection<IXNodeViewModel> nodes);
    }

    public sealed class XNodeViewModelCollectionSyncResult : IXNodeViewModelCollectionSyncResult
    {
        private readonly IList<IXNodeViewModel> fRemoved;
        private readonly IList<IXNodeViewModel> fAdded;

        public XNodeViewModelCollectionSyncResult(IEnumerable<IXNodeViewModel> removed, IEnumerable<IXNodeViewModel> added)
        {
            fRemoved = removed.ToList();
            fAdded = added.ToList();
        }

        public IXNodeViewModel AddedNode
        {
            get { return fAdded.FirstOrDefault(); }
        }

        public void ApplyTo(ICollection<IXNodeViewModel> nodes)
        {
            foreach (var node in fRemoved)
            {
                nodes.Remove(node);
            }
            foreach (var node in fAdded.Where(n => !nodes.Contains(n)))
            {
                nodes.Add(node);
            }
        }
    }
}
