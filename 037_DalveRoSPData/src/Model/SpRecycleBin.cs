/*
 * Holds the recycle bin contents of one web.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpRecycleBin : ISpRecycleBin
    {
        public SpRecycleBin(string relativeWebUrl, IEnumerable<ISpRecycledItem> items)
        {
            RelativeWebUrl = relativeWebUrl;
            // Null items become an empty array, so Items is never null and IsEmpty can call Any
            // without a check.
            Items = items ?? new ISpRecycledItem[] { };
        }

        #region ISpRecycleBin members

        public string RelativeWebUrl { get; internal set; }
        public IEnumerable<ISpRecycledItem> Items { get; private set; }
        /// <summary>
        /// Any runs against Items on every read, so a lazy sequence is enumerated again each time.
        /// </summary>
        public bool IsEmpty { get { return Items.Any() == false; } }

        #endregion
    }
}
