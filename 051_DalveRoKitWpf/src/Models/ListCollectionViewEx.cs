using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace DalveRo.Kit.Wpf.Models
{
    /// <summary>
    /// A list view over a model's collection, optionally kept sorted by one property.
    /// </summary>
    public class ListCollectionViewEx : ListCollectionView
    {
        public ListCollectionViewEx(IList list) : base(list)
        {
        }

        public ListCollectionViewEx(IList list, string propertyName) : base(list)
        {
            SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Ascending));
            // A renamed item moves to its new place at once.
            LiveSortingProperties.Add(propertyName);
            IsLiveSorting = true;
        }
    }
}
