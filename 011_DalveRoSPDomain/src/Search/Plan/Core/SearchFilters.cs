/*
 * Holds a plan's filters in order. It renders them as a CAML Query by feeding each one to a new
 * QueryCamlBuilder, and saves them as a Filters element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Library.Condition.Operator;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Search.Plan.Core
{
    sealed class SearchFilters : ISearchFilters
    {
        readonly List<ISearchFilter> fFilters = new List<ISearchFilter>();

        public IEnumerable<ISearchFilter> Filters => fFilters;

        public string QueryCaml
        {
            get
            {
                // A new builder on each read keeps repeated reads from piling up groups. List
                // order decides how the groups are formed.
                var queryCamlBuilder = new Caml.QueryCamlBuilder();
                // With no filters, the Where clause holds only the FSObjType = 0 condition.
                fFilters.ForEach(queryCamlBuilder.AddFilter);

                // The ordering comes from SpCaml.OrderBy, not from the plan's own OrderBy fields.
                return $@"<Query>{queryCamlBuilder.Caml}{SpCaml.OrderBy}</Query>";
            }
        }

        public XElement Save() => new XElement(@"Filters", fFilters.Select(filter => filter.Save()));

        internal void Reset()
        {
            fFilters.Clear();
        }

        internal void AddFilter(ISearchFilter filter)
        {
            fFilters.Add(filter);
        }

    } // class SearchFilters
} // namespace DalveRo.SP.Domain.Search.Plan.Core
