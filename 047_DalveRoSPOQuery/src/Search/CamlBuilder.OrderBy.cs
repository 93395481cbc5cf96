using System.Collections.Generic;
using System.Linq;
using JohnHolliday.Caml.Net;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Fields;

namespace DalveRo.SPO.Query.Search
{
    partial class CamlBuilder
    {
        /// <summary>
        /// The plan's sort fields in their order; empty when there are none, so the view keeps the
        /// list's own order.
        /// </summary>
        private static string _OrderBy(IEnumerable<ISortableField> fields)
        {
            if (fields.IsEmpty())
                return string.Empty;

            return CAML.OrderBy(fields
                .Select(f => (object)CAML.FieldRef(f.InternalName, f.IsAscending ? CAML.SortType.Ascending : CAML.SortType.Descending))
                .ToArray());
        }
    }
}
