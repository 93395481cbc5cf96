using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Library.Model
{
    /// <summary>
    /// What a change removed, updated and added; each list starts empty and may be replaced.
    /// </summary>
    public class CollectionUpdateResult<TRemoved, TItem>
    {
        public CollectionUpdateResult()
        {
            RemovedCollection = new List<TRemoved>();
            UpdatedCollection = new List<TItem>();
            AddedCollection = new List<TItem>();
        }

        public ICollection<TRemoved> RemovedCollection { get; set; }

        public ICollection<TItem> UpdatedCollection { get; set; }

        public ICollection<TItem> AddedCollection { get; set; }

        /// <summary>
        /// True when any of the three lists holds something.
        /// </summary>
        public bool IsEffective
        {
            get { return RemovedCollection.Any() || UpdatedCollection.Any() || AddedCollection.Any(); }
        }
    }
}
