/*
 * Raises SortingChanged with SortingChangedEventArgs for the results view.
 */
using System;

namespace DalveRo.SPO.View.Search
{
  interface IResultsViewSorter
  {
    event EventHandler<SortingChangedEventArgs> SortingChanged;
  }
}
