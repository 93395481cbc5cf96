/*
 * Plain settable data for one recycled entry: its identity and location, who deleted it and when,
 * its creator, whether it is a container, and its size.
 */
using System;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpRecycledItem : ISpRecycledItem
    {
        #region ISpItem Members

        public Guid HeadId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string ParentContainerUrl { get; set; }

        #endregion

        #region ISpRecycledItem members

        public string DeletedBy { get; set; }
        public DateTime DeletedDate { get; set; }

        public string CreatedBy { get; set; }
        public bool IsContainer { get; set; }

        public long Size { get; set; }

        #endregion
    }
}
