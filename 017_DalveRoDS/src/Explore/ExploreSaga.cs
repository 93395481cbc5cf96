using System;
using System.Collections.Generic;
using System.Threading;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Explore.Events;
using DalveRo.DS.Query.Depot;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS.Explore
{
    /// <summary>
    /// Runs one explore dialog: the user picks the folders to search in and the text; the search
    /// runs in the task manager pane, which shows its results.
    /// </summary>
    internal sealed class ExploreSaga : IDisposable
    {
        private ISagaServices fServices;
        private IObjectDepot fDepot;
        private ViewFactory fFactory;
        private ExploreViewModel fViewModel;
        private string fId = "ExploreSaga_" + Guid.NewGuid();

        public ExploreSaga(ISagaServices services, IObjectDepot depot, ViewFactory factory)
        {
            fServices = services;
            fDepot = depot;
            fFactory = factory;
            _PubSub.Subscribe<SourcesUpdated>(_Handle);
        }

        public void Dispose()
        {
            if (fServices != null)
            {
                _PubSub.Purge();
                fServices = null;
            }
            fViewModel?.Purge();
            fViewModel = null;
            fDepot = null;
            fFactory = null;
        }

        private IPubSub _PubSub => fServices.PubSub;
        private IViewService _Viewer => fServices.Viewer;

        public void StartWith(Common.Commands.Explore cmd)
        {
            var view = fFactory.Create(fId, cmd, _Search, _EditSources, _RequestClose);
            fViewModel = view.ViewModel;
            fViewModel.ShowSearchPage();
            _Viewer.ShowDialog(view);
        }

        /// <summary>
        /// A cancelled picker (no sources) keeps the earlier ones.
        /// </summary>
        private void _Handle(SourcesUpdated e)
        {
            if (fViewModel == null) return;
            if (e.Sources != null) fViewModel.SearchPageModel.SetSources(e.Sources);
            fViewModel.ShowSearchPage();
        }

        private void _EditSources()
        {
            // The tree of the picker is filled by the cabinets this query brings.
            fDepot.QueryCabinets();
            fViewModel.ShowBrowserPage();
        }

        /// <summary>
        /// The task manager searches all sources at once (a comma list) and shows the results.
        /// </summary>
        private void _Search(string text, IEnumerable<string> sources)
        {
            var pkg = new AdvSearchPackage
            {
                Trigger = fId,
                Text = text,
                Where = string.Join(",", sources),
                Conditions = new ConditionPackage[0]
            };
            _PubSub.Publish(new ShowTaskman());
            _PubSub.Publish(new RequestAdvSearch(pkg));
            _RequestClose();
        }

        private void _RequestClose()
        {
            fViewModel?.RaiseRequestClose();
        }
    }
}
