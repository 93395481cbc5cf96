/*
 * Runs one fetch as a saga driven by a dialog. StartWith builds the fetch dialog through
 * ViewFactory with _Fetch as its start action, shows the progress page with the start message, and
 * shows the dialog modally. The fetch itself begins when FetchView calls StartFetch on load, which
 * runs _Fetch and so IFetch.Process with this saga's id. Subscriptions made in the constructor
 * update the progress page for matching messages and close the dialog on FetchDone or
 * OperationFailed; Dispose purges the pub/sub and the view model.
 */
using System;
using System.Linq;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Query.Fetch;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.DS.Common;

namespace DalveRo.DS.Fetch
{
    internal sealed class FetchSaga: IDisposable
    {
        public FetchSaga(ISagaServices services, ViewFactory factory, IFetch fetch)
        {
            fServices= services;
            fFactory= factory;
            fFetch = fetch;

            _Subscribe();
        }

        public void Dispose()
        {
            // The null checks let Dispose run more than once without purging twice.
            if (fServices != null)
            {
                _PubSub.Purge();
                fServices= null;
            }

            if (fViewModel!= null)
            {
                fViewModel.Purge();
                fViewModel= null;
            }

            fFactory= null;
            fFetch= null;
        }

        internal void StartWith(DalveRo.DS.Common.Commands.Fetch cmd)
        {
            IView<FetchViewModel> fetchView = fFactory.Create(cmd.Packages, _Fetch);
            fViewModel = fetchView.ViewModel;

            _SetupStartPage(cmd);

            _Viewer.ShowDialog(fetchView);
        }

        #region event handlers
        /// <summary>
        /// expects trigger to be a pending event from this view
        /// </summary>
        private void _Handle(MessagePosted e)
        {
            // Messages triggered under another saga's id are ignored.
            if (e.Trigger == fId)
                fViewModel.ProgressPageModel.Reset(e.Message);
        }

        private void _Handle(FetchDone e)
        {
            _RequestClose();
        }

        private void _Handle(OperationFailed e)
        {
            // A failure closes the dialog rather than showing an error page, since this dialog has
            // only a progress page.
            _RequestClose();
        }
        #endregion

        void _Fetch()
        {
            fFetch.Process(fId, fViewModel.Packages);
        }

        #region properties
        private ISagaServices fServices;
        private ViewFactory fFactory;
        private IFetch fFetch;

        /// <summary>
        /// Unique per instance; passed to IFetch.Process and matched against MessagePosted
        /// triggers.
        /// </summary>
        private string fId= "FetchSaga_" + Guid.NewGuid();
        private FetchViewModel fViewModel;

        private IPubSub _PubSub => fServices.PubSub;
        private IViewService _Viewer => fServices.Viewer;
        private INls _Nls => fServices.Nls;
        #endregion

        #region initialization
        void _Subscribe()
        {
            _PubSub.Subscribe<MessagePosted>(_Handle)
                .Subscribe<FetchDone>(_Handle)
                .Subscribe<OperationFailed>(_Handle);
        }
        #endregion

        #region helpers
        Func<string, string> _T()
        {
            return delegate(string name)
            {
                return _Nls["Fetch_" + name];
            };
        }

        void _SetupStartPage(DalveRo.DS.Common.Commands.Fetch cmd)
        {
            // The first package's Display fills the start text's placeholder; an empty package
            // list makes First throw InvalidOperationException.
            string msg= string.Format(fViewModel.StartMessage, cmd.Packages.First().Display);
            _StartWithProgressPage(msg);
        }

        void _StartWithProgressPage(string msg)
        {
            fViewModel.ShowProgressPage(msg);
        }

        void _RequestClose()
        {
            fViewModel?.RaiseRequestClose();
        }
        #endregion
    }
}
