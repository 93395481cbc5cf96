/*
 * Decides which page the shell shows through ContentPage. The constructor subscribes to events and
 * then shows the start page; RepositoryConnected switches to a docbase page for the named
 * repository, and ResetApp returns to the start page. Pages come from the ViewFactory, which
 * Dispose disposes after purging the hub.
 */
using System;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Shell
{
    /** ShellViewModel
     *  View-model for the Shell view.
     * sole instance
    */
    internal sealed class ShellViewModel : BindableBase, IDisposable
    {
// constructor/destructor
        public ShellViewModel(IPubSub pubsub, ViewFactory factory)
        {
            fPubSub = pubsub;
            fFactory = factory;
            _Subscribe();
            // Showing the start page from the constructor means ContentPage is already set when
            // the view binds to the model.
            _Initialize();
        }
// public
        #region IDisposable
        public void Dispose()
        {
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            if (fFactory != null)
            {
                fFactory.Dispose();
                fFactory = null;
            }
        }
        #endregion
        #region ContentPage
        public object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                if (SetProperty(ref fCurrentPage, value, nameof(ContentPage)))
                {
                    OnPropertyChanged(() => ContentPage);
                }
            }
        }
        #endregion
// private
        #region _Initialize
        private void _Initialize()
        {
            _ShowStartPage();
        }
        #endregion
        #region event handlers
        private void _Handle(RepositoryConnected e)
        {
            _ShowDocbasePage(e.RepoName);
        }
        private void _Handle(ResetApp c)
        {
            _Reset();
        }
        #endregion
        #region _Subscribe
        private void _Subscribe()
        {
            fPubSub.Subscribe<RepositoryConnected>(_Handle)
                .Subscribe<ResetApp>(_Handle);
        }
        #endregion
        #region _ShowStartPage
        private void _ShowStartPage()
        {
            // StartPage is registered without SingleInstance, so each call resolves a new page and
            // a reset never reuses the old one.
            ContentPage = fFactory.StartPage;
            // Runs after the assignment, once this model no longer refers to the previous page.
            Memory.Collect();
        }
        #endregion
        #region _ShowDocbasePage
        private void _ShowDocbasePage(string repoName)
        {
            // A new DocbasePage is resolved for each RepositoryConnected event, with e.RepoName as
            // its repoName argument.
            ContentPage = fFactory.DocbasePage(repoName);
            Memory.Collect();
        }
        #endregion
        #region _Reset
        /// <summary>
        /// Only the page is swapped here; DocbasePageModel handles ResetApp itself to purge its
        /// folder pages.
        /// </summary>
        private void _Reset()
        {
            _ShowStartPage();
        }
        #endregion
// attributes
        private IPubSub fPubSub;
        private ViewFactory fFactory;
        private object fCurrentPage;
    }
}
