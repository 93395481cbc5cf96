/*
 * Orders child node view models by the nodes' own Compare result, reversed when the direction is
 * descending. Proxies are unwrapped first, so a proxy sorts exactly like the node it wraps.
 */
namespace DalveRo.SP.Display.Browser.Core {
	using Library.Model;
	using System.Collections;
	using System.Collections.Generic;
	using Wpf.Library.ViewModel;

	internal sealed class ChildListItemComparer : IComparer<IXNodeViewModel>, IComparer
	{
		private readonly SortDirection fSortDirection = SortDirection.Ascending;

		public ChildListItemComparer(SortDirection sortDirection = SortDirection.Ascending)
		{
			fSortDirection = sortDirection;
		}

		public int Compare(IXNodeViewModel x, IXNodeViewModel y)
		{
			var vmX = x as XContainerViewModelProxy;
			var vmY = y as XContainerViewModelProxy;
			var xNode = vmX != null ? vmX.Source : x;
			var yNode = vmY != null ? vmY.Source : y;
			var result = xNode.Compare(yNode);
			if (_IsAscending) return result;
			// Descending flips the sign, so a result of 1 becomes -1.
			return -1 * result;
		}

		int IComparer.Compare(object x, object y)
		{
			return Compare(x as IXNodeViewModel, y as IXNodeViewModel);
		}

		private bool _IsAscending
		{
			get { return fSortDirection == SortDirection.Ascending; }
		}
	}
}
