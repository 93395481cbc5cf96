/*
 * A chain node that holds one filter and an optional next node. AddFilter returns the node that
 * must receive the next filter, and Caml nests the pairs, so filters A, B, C give And(A, And(B,
 * C)).
 */
using System;

namespace DalveRo.SP.Domain.Search.Plan.Caml
{
    sealed class SearchFilterAndGroup
    {
        ISearchFilter        fFirst;

        SearchFilterAndGroup fSecond;
        
        public SearchFilterAndGroup AddFilter(ISearchFilter filter)
        {
            if ( fFirst == null )
            {
                fFirst = filter;
                return this;
            }
            // Callers must add to the returned node. Adding again to an earlier node replaces its
            // tail.
            fSecond = new SearchFilterAndGroup(); // end-and-in-and
            fSecond.AddFilter(filter);

            return fSecond;
        }

        public string Caml
        {
            get
            {
                // A node created by AddFilter always has fFirst set, so the chain always ends in a
                // single filter.
                if (fSecond == null)
                    return fFirst.Caml;

                return $"<And>{Environment.NewLine}{fFirst.Caml}{Environment.NewLine}{fSecond.Caml}{Environment.NewLine}</And>{Environment.NewLine}";
            }
        }
    } // class SearchFilterAndGroup
} // namespace DalveRo.SP.Domain.Search.Plan.Caml
