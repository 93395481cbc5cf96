/*
 * Holds the settings of a saved search: id, name, list and folder paths, recursion, sharing and a
 * row limit. User edits to Name, IsRecursive, IsShared and RowLimit report to a change monitor.
 * While values are loaded in the constructor or in Initialize, a latch holds back that report, so
 * loading does not count as an edit. Build passes every setting to a meta builder. Clone makes a
 * copy with a new timestamped id and name.
 */
using System.Linq.Expressions;
using DalveRo.Wpf.Library.Base;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;

namespace DalveRo.SP.Search.Core
{
    internal sealed class SearchMetaViewModel : NotificationObject, ISearchMetaViewModel
    {
        private readonly IObjectModeMonitor fModeMonitor;
        /// <summary>
        /// Checked by _NotifyChange; it is held through LatchScope blocks while values are loaded,
        /// so those assignments do not reach the monitor.
        /// </summary>
        private readonly Latch fLatch = new Latch(false);
        private string fName;
        private string fListRelativeUrl;
        private string fFolderRelativeUrl;
        /// <summary>
        /// Default row limit, which Reset restores.
        /// </summary>
        private int fRowLimit = 1000;
        private bool fIsRecursive;
        private bool fIsShared;

        /// <summary>
        /// The list path is written to its field directly because it has no property; both ids
        /// supply only their Path.
        /// </summary>
        public SearchMetaViewModel(IObjectModeMonitor modeMonitor, string id, string name, IXId listId, IXId folderId)
            : this(modeMonitor)
        {
            using (new LatchScope(fLatch))
            {
                Id = id;
                Name = name;
                fListRelativeUrl = listId.Path;
                FolderRelativeUrl = folderId.Path;
            }
        }

        public SearchMetaViewModel(IObjectModeMonitor modeMonitor, ISearchMeta searchMeta)
            : this(modeMonitor)
        {
            Initialize(searchMeta);
        }

        private SearchMetaViewModel(IObjectModeMonitor modeMonitor)
        {
            fModeMonitor = modeMonitor;
        }

        public string Id { get; private set; }

        public string Name
        {
            get { return fName; }
            set
            {
                if (SetValue(ref fName, value, () => Name))
                    _NotifyChange();
            }
        }

        public string FolderRelativeUrl
        {
            get { return fFolderRelativeUrl; }
            // Raises property change but has no monitor report, so setting the folder never marks
            // the search as edited.
            private set { SetValue(ref fFolderRelativeUrl, value, () => FolderRelativeUrl); }
        }

        public bool IsRecursive
        {
            get { return fIsRecursive; }
            set
            {
                if (SetValue(ref fIsRecursive, value, () => IsRecursive))
                    _NotifyChange();
            }
        }

        public bool IsShared
        {
            get { return fIsShared; }
            set
            {
                if (SetValue(ref fIsShared, value, () => IsShared))
                    _NotifyChange();
            }
        }

        public int RowLimit
        {
            get { return fRowLimit; }
            set
            {
                if (SetValue(ref fRowLimit, value, () => RowLimit))
                    _NotifyChange();
            }
        }

        /// <summary>
        /// The setters still raise property change for bindings; only the monitor report is held
        /// back by the latch.
        /// </summary>
        public void Initialize(ISearchMeta searchMeta)
        {
            using (new LatchScope(fLatch))
            {
                Id = searchMeta.Id;
                Name = searchMeta.Name;
                fListRelativeUrl = searchMeta.ListRelativeUrl;
                FolderRelativeUrl = searchMeta.FolderRelativeUrl;
                IsRecursive = searchMeta.IsRecursive;
                IsShared = searchMeta.IsShared;
                RowLimit = searchMeta.RowLimit;
            }
        }

        public ISearchPlanBuilder Build(ISearchMetaBuilder builder)
        {
            return builder
                .SetId(Id)
                .SetName(fName)
                .SetListRelativeUrl(fListRelativeUrl)
                .SetFolderRelativeUrl(fFolderRelativeUrl)
                .SetRecursive(fIsRecursive)
                .SetShared(fIsShared)
                .SetRowLimit(fRowLimit)
                .Build();
        }

        /// <summary>
        /// Assigns backing fields directly in the initializer, so the copy's setters are bypassed
        /// and nothing reaches either monitor. The copy gets a new timestamped id and a timestamped
        /// name, and the other settings are carried over.
        /// </summary>
        public ISearchMetaViewModel Clone(IObjectModeMonitor modeMonitor)
        {
            using (new LatchScope(fLatch))
            {
                return new SearchMetaViewModel(modeMonitor)
                {
                    Id = string.Empty.Timestampfy(),
                    fName = fName.Timestampfy(Id),
                    fListRelativeUrl = fListRelativeUrl,
                    fFolderRelativeUrl = fFolderRelativeUrl,
                    fIsRecursive = fIsRecursive,
                    fIsShared = fIsShared,
                    fRowLimit = fRowLimit
                };
            }
        }

        /// <summary>
        /// Name, id and paths are kept. Each setting that actually changes here reports to the
        /// monitor, unless the latch is held.
        /// </summary>
        public void Reset()
        {
            IsRecursive = false;
            IsShared = false;
            RowLimit = 1000;
        }

        /// <summary>
        /// Holds the single point where edits reach the monitor, skipped while the latch is held.
        /// </summary>
        private void _NotifyChange()
        {
            if (!fLatch.IsLatched)
                fModeMonitor.NotifyChange();
        }
    }
}
