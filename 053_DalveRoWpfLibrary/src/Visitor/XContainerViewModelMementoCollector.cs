/*
 * Records a tree's view state while it is visited. Each expanded container adds its id path to the
 * list. Each selected node replaces the stored selected path, so when several nodes are selected,
 * the last one visited wins. A container counts for both, since its overload forwards to the node
 * overload after the expansion check.
 */
using System.Collections.Generic;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Model;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.Wpf.Library.Visitor
{
    /// <summary>
    /// Collects the expanded containers and the selected node of the trees it visits.
    /// </summary>
    public sealed class XContainerViewModelMementoCollector : IXNodeViewModelVisitor
    {
        private readonly Memento fResult = new Memento();

        public IXContainerViewModelMemento Result
        {
            get { return fResult; }
        }

        public void Visit(IXNodeViewModel node)
        {
            if (node.IsSelected)
            {
                fResult.SelectedIdPath = node.CreateIdPath();
            }
        }

        public void Visit(IXContainerViewModel container)
        {
            if (container.IsExpanded)
            {
                fResult.Expanded.Add(container.CreateIdPath());
            }
            Visit((IXNodeViewModel)container);
        }

        private sealed class Memento : IXContainerViewModelMemento
        {
            public readonly List<IXIdPath> Expanded = new List<IXIdPath>();

            public IEnumerable<IXIdPath> ExpandedIdPaths
            {
                get { return Expanded; }
            }

            public IXIdPath SelectedIdPath { get; set; }
        }
    }
}
