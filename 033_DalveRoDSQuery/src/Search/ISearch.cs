/*
 * Three cancellable ways to run a search: by text with a name-only switch and a where clause, by
 * text with a type and conditions, or from a prepared IDfSearch.
 */
using System.Collections.Generic;
using System.Threading;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Query.Search
{
    public interface ISearch
    {
        void Execute(string text, bool searchName, string where, CancellationToken token);

        void Execute(string text, string where, string objectType, IEnumerable<ConditionPackage> conditions, CancellationToken token);

        void Execute(IDfSearch search, CancellationToken token);
    }
}
