/*
 * Plan metadata: read-only id and folder URL, editable name, recursion, sharing and row limit,
 * with Initialize from ISearchMeta, Build into a meta builder, Clone and Reset.
 */
using DalveRo.Library.Model;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;

namespace DalveRo.SP.Search
{
    internal interface ISearchMetaViewModel
    {
        string Id { get; }
        string Name { get; set; }
        string FolderRelativeUrl { get; }
        bool IsRecursive { get; set; }
        bool IsShared { get; set; }
        int RowLimit { get; set; }

        void Initialize(ISearchMeta searchMeta);

        ISearchPlanBuilder Build(ISearchMetaBuilder builder);

        ISearchMetaViewModel Clone(IObjectModeMonitor modeMonitor);

        void Reset();
    }
}
