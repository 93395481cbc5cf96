/*
 * Orders ObjectItem values by their own CompareTo, with a null item before any non-null one.
 * Instance sorts ascending and InstanceR reverses every result.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectItemComparer : IComparer<ObjectItem>
    {
        public static readonly ObjectItemComparer Instance = new ObjectItemComparer();
        public static readonly ObjectItemComparer InstanceR = new ObjectItemComparer(ListSortDirection.Descending);

        private readonly ListSortDirection fDirection;

        private ObjectItemComparer(ListSortDirection direction = ListSortDirection.Ascending)
        {
            fDirection = direction;
        }

        public int Compare(ObjectItem x, ObjectItem y)
        {
            var rc = 0;
            // Equal operands, including two nulls, give 0.
            if (x == y) rc = 0;
            else if (x == null) rc = -1;
            else if (y == null) rc = 1;
            else if (x != null && y != null) rc = x.CompareTo(y);
            // Descending negates the result, so nulls then sort last.
            return fDirection == ListSortDirection.Ascending ? rc : rc * -1;
        }
    }
}
