/*
 * One search plan: metadata and field parts, flags from selection through new, modified, removed
 * and loading to save, revert and execute permissions, and lifecycle calls: load with a pub/sub
 * hub, reload, rename, clone, remove, commit, ad-hoc commit, rollback and reset.
 */
using DalveRo.Library;
using DalveRo.SP.Domain.Search;

namespace DalveRo.SP.Search
{
    /// <summary>
    /// Each instance is IDisposable, Clone results included, so whoever holds one should dispose
    /// it.
    /// </summary>
    internal interface ISearchPlanViewModel : System.IDisposable

    {
        ISearchMetaViewModel SearchMeta { get; }
        ISearchFieldsViewModel SearchFields { get; }

        bool IsSelected { get; }
        string Id { get; }
        string Name { get; }
        bool IsNew { get; }
        bool IsModified { get; }
        bool IsRemoved { get; }
        bool IsLoading { get; }
        bool CanSave { get; }
        bool CanRevert { get; }
        bool CanExecute { get; }
        bool ShouldSave { get; }
        bool MatchById(ISearchPlanViewModel other);
        void Load(IPubSub pubsub);
        void Reload();
        void Rename(string aName);
        ISearchPlanViewModel Clone();
        void Remove();
        void Commit(ISearchPlanManager searchManager);
        void CommitAdhoc(ISearchPlanManager searchManager);
        void Rollback();
        void Reset();
    }
}
