/*
 * Visits tree items and collects the ones the select function accepts, in visiting order. Result
 * is the first of them, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectTreeSelector : IObjectItemVisitor
    {
        public ObjectTreeSelector(Func<IObjectItem, bool?> select)
        {
            fSelect = select;
        }
        public bool? Visit(IObjectItem item)
        {
            // The root is passed over without calling select, and items with no Id are rejected
            // before select runs.
            if (item.Parent == null) return true;
            if (item.Id == null) return false;
            var rc = fSelect(item);
            if (rc == true) fResults.Add(item);
            return rc;
        }
        public IEnumerable<IObjectItem> Results => fResults;
        public IObjectItem Result => fResults.FirstOrDefault();
        private readonly Func<IObjectItem, bool?> fSelect;
        private readonly List<IObjectItem> fResults = new List<IObjectItem>();
    }
}
