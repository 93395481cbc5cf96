/*
 * View-model holding the folder pages of one connected repository. Initialize creates the root
 * FolderPageModel through the ViewFactory, adds it to the page collection and selects it. It
 * answers QueryResman events by writing in the selected folder path of the first page, and on
 * ResetApp it purges every page and drops the collection. Purge releases the hub, factory and
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Resman.Docbase;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Shell
{
    /** DocbasePageModel
     *  View-model for the DocbasePage view.
     * implicit instantiated
     */
    internal sealed class DocbasePageModel : BindableBase, IPurgeable
    {
// constructor/destructor
        public DocbasePageModel(IPubSub pubsub, ViewFactory factory)
        {
            fPubSub = pubsub;
            fFactory = factory;
            _Subscribe();
        }
// public
        #region IPurgeable
        public void Purge()
        {
            fPubSub?.Purge();
            fPages?.Clear();
            fPubSub = null;
            fFactory = null;
            fRootPage = null;
            fPages = null;
            fSelectedPage = null;
        }
        #endregion
        public IEnumerable<FolderPageModel> Pages { get { return fPages; } }
        public FolderPageModel SelectedPage
        {
            get { return fSelectedPage; }
            set
            {
                if (SetProperty(ref fSelectedPage, value, nameof(SelectedPage)))
                {
                    OnPropertyChanged(() => SelectedPage);
                }
            }
        }
        #region Initialize
        public void Initialize(string repoName)
        {
            // The factory passes repoName on as the FolderPageModel's "name" constructor argument.
            fRootPage = fFactory.FolderPageModel(repoName);
            fPages.Add(fRootPage);
            SelectedPage = fRootPage;
        }
        #endregion
// private
        #region event handlers
        private void _Handle(CabinetsUpdated e)
        {
        }
        /// <summary>
        /// The answer is written into the event object itself, so the publisher reads it back after
        /// publishing.
        /// </summary>
        private void _Handle(QueryResman q)
        {
            // The first page is the root page that Initialize added; with an empty collection,
            // selectedPage is null and the query gets a null path.
            FolderPageModel selectedPage = fPages.FirstOrDefault();
            q.SelectedFolderPath = selectedPage?.SelectedFolderPath;
        }
        private void _Handle(ResetApp c)
        {
            // The null check makes a repeated ResetApp do nothing; raising Pages after nulling the
            // field tells bindings the list is gone.
            if (fPages != null)
            {
                SelectedPage = null;
                foreach (FolderPageModel pageModel in fPages)
                {
                    pageModel.Purge();
                }
                fPages = null;
                OnPropertyChanged(() => Pages);
            }
        }
        #endregion
        #region _Subscribe
        private void _Subscribe()
        {
            fPubSub.Subscribe<CabinetsUpdated>(_Handle)
                .Subscribe<QueryResman>(_Handle)
                .Subscribe<ResetApp>(_Handle);
        }
        #endregion
// attributes
        private IPubSub fPubSub;
        private ViewFactory fFactory;
        private FolderPageModel fRootPage;
        /// <summary>
        /// Created with the model so Initialize can add the root page right away.
        /// </summary>
        private ObservableCollection<FolderPageModel> fPages = new ObservableCollection<FolderPageModel>();
        private FolderPageModel fSelectedPage;
    }
}
