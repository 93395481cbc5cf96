/*
 * Turns an ordered list of filters into a CAML Where clause. Filters joined by And are chained
 * into nested And groups. An Or combiner after the first filter starts a new group, and the groups
 * nest into a right-leaning Or. Every group begins with a hidden FSObjType = 0 filter, so each Or
 * branch carries that condition.
 */
using System;
using JohnHolliday.Caml.Net;
using DalveRo.Library.Condition.Operator;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Search.Plan.Caml
{
    sealed class SearchFilterOrGroup
    {
        readonly SearchFilterAndGroup fFirst = new SearchFilterAndGroup();

        SearchFilterAndGroup fCurrentFirst;

        SearchFilterOrGroup fSecond;

        public SearchFilterOrGroup()
        {
            // Each group, including those created by StartAndGroup, starts with this FSObjType = 0
            // condition, so every Or branch is limited by it.
            var fileSystemDummy = new Core.SearchFilter {
                    Combiner = LogicOperator.And,
                    Field    = new Core.SearchField(SpCaml.FSObjType),
                    Selector = SelectOperator.NumberEq,
                    Value    = @"0"
            };

            fCurrentFirst = fFirst.AddFilter(fileSystemDummy);
        }

        public SearchFilterOrGroup StartAndGroup()
        {
            // The caller moves to the returned group, so earlier groups do not receive more
            // filters.
            fSecond = new SearchFilterOrGroup(); // end-or-in-and
            return fSecond;
        }

        public void AddFilter(ISearchFilter filter)
        {
            if (fCurrentFirst == null)
                fCurrentFirst = fFirst;
            fCurrentFirst = fCurrentFirst.AddFilter(filter);
        }

        public string Caml
        {
            get
            {
                if (fSecond == null)
                    return fFirst.Caml;

                // Example: A(And), B(Or), C(And) yields Or(And(dummy, A), And(dummy, And(B, C))).
                return $"<Or>{Environment.NewLine}{fFirst.Caml}{Environment.NewLine}{fSecond.Caml}{Environment.NewLine}</Or>{Environment.NewLine}";
            }
        }

    } // class SearchFilterOrGroup

    sealed class QueryCamlBuilder
    {
        readonly SearchFilterOrGroup fStartGroup = new SearchFilterOrGroup();

        SearchFilterOrGroup fCurrentGroup;

        bool fHasFilterAdded;

        public QueryCamlBuilder()
        {
            fCurrentGroup = fStartGroup;
        }

        public void AddFilter(ISearchFilter filter)
        {
            // The first filter's combiner is ignored, so a leading Or does not start a new group.
            if (fHasFilterAdded && filter.Combiner == LogicOperator.Or)
            {
                 fCurrentGroup = fCurrentGroup.StartAndGroup();
            }
            fHasFilterAdded = true;
            fCurrentGroup.AddFilter(filter);
        }

        /// <summary>
        /// The start group's Caml recursively contains every later group.
        /// </summary>
        public string Caml => string.Format(Common.Model.SpCaml.WhereTemplate, fStartGroup.Caml);

    } // class QueryCamlBuilder
} // namespace DalveRo.SP.Domain.Search.Plan.Caml
