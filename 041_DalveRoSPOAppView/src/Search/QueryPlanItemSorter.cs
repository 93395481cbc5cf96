/*
 * Sorts query plan items so new items come first, then the rest by Name, with null names last. A
 * null item sorts after new items but before other items, and two new items compare equal. The
 * untyped overload treats anything that is not a QueryPlanItem as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DalveRo.SPO.App.View.Search
{
    internal sealed class QueryPlanItemSorter: IComparer<QueryPlanItem>, IComparer
    {
        public int Compare(QueryPlanItem x, QueryPlanItem y)
        {
            if (x == null && y == null)
                return 0;
            else
                if (x != null && y == null)
            {
                // Example: a new x against a null y gives -1 and a non-new x gives 1, so null
                // lands between new and old items.
                if (x.IsNew)
                    return -1;
                else
                    return 1;
            }
            else
                if (x == null && y != null)
            {
                if (y.IsNew)
                    return 1;
                else
                    return -1;
            }
            else
                if (x.IsNew == true && y.IsNew == true)
                return 0;
            else
                    if (x.IsNew == true)
                return -1;
            else
                        if (y.IsNew == true)
                return 1;
            else
            {
                string leftText = x.Name;
                string rightText = y.Name;
                if (leftText == null && rightText == null)
                    return 0;
                else
                    if (leftText == null && rightText != null)
                    return 1;
                else
                        if (leftText != null && rightText == null)
                    return -1;
                else
                    return leftText.CompareTo(rightText);
            }
        }

        public int Compare(object x, object y)
        {
            return Compare(x as QueryPlanItem, y as QueryPlanItem);
        }
    }
}
