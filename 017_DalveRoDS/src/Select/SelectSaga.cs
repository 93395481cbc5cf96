/*
 * Runs one object-selection dialog. The constructor subscribes message handlers on the shared
 * pub-sub, and StartWith builds the view through ViewFactory, opens the browser page, asks the
 * depot for cabinets and shows the dialog. Each search message cancels any running search, creates
 * a new cancellation token and shows the progress page before handing the query to ISearch.
 * Results and failures come back as QueryExecuted and QueryFailed, and they switch the page only
 * when their Trigger is null. Selections leave as SelectDone messages; the edit and view actions
 * add "Edit" or "View" as a second argument.
 */
using System;
using System.Threading;
using Autofac;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Query.Depot;
using DalveRo.DS.Query.Search;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Select.Commands;
using DalveRo.DS.Select.Events;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Select
{
  internal sealed class SelectSaga : IDisposable
  {
    /// <summary>
    /// Handlers subscribe at construction, while fViewModel stays null until a StartWith call
    /// assigns it, so page messages are expected only after the dialog has been built.
    /// </summary>
    public SelectSaga(ISagaServices services, IObjectDepot depot, ViewFactory factory, ISearch search)
    {
      fServices = services;
      fDepot = depot;
      fFactory = factory;
      fSearch = search;

      _Subscribe();
    }

    public void Dispose()
    {
      // Cancelling first means no search token is left alive once the fields below are cleared;
      // Purge is then called on the pub-sub and on the view model.
      _StopSearch();

      if (fServices != null)
      {
        _PubSub.Purge();
        fServices = null;
      }

      if (fViewModel != null)
      {
        fViewModel.Purge();
        fViewModel = null;
      }

      fDepot = null;
      fFactory = null;
      fSearch = null;
    }
    //
    private IPubSub _PubSub
    {
      get { return fServices.PubSub; }
    }

    //
    private DalveRo.Kit.Wpf.Service.IViewService _Viewer
    {
      get { return fServices.Viewer; }
    }

    //
    private INls _Nls
    {
      get { return fServices.Nls; }
    }

    //
    public void StartWith(SelectDocument cmd)
    {
      // многостраничный выбор объектов
      var view = fFactory.Create(fId, cmd, _SelectDocument, _Edit, _View);
      fViewModel = view.ViewModel;

      // _Initialize must come after fViewModel is assigned, because it reaches the progress page
      // model through it; the folder dialog skips this step and gets no cancel caption or cancel
      // action.
      _Initialize();
      _SetupStartPage(cmd);
      // Cabinets are queried before ShowDialog is called.
      fDepot.QueryCabinets();
      _Viewer.ShowDialog(view);
    }

    //
    public void StartWith(SelectFolder cmd)
    {
      // одностраничный выбор папок
      var view = fFactory.Create(fId, cmd, _SelectFolder);
      fViewModel = view.ViewModel;

      _SetupStartPage(cmd);
      fDepot.QueryCabinets();
      _Viewer.ShowDialog(view);
    }

    // быстрый поиск запущен счла. из Browser
    private void _Handle(FastSearch e)
    {
      // _StartSearch replaces fCts, so the token passed here belongs to this search alone; a later
      // search or a cancel cancels it.
      _StartSearch();
      fSearch.Execute(e.Text, e.SearchName, e.Where, fCts.Token);
    }

    // Расширенный поиск
    private void _Handle(Commands.RequestAdvSearch e)
    {
      _SearchPageModel.Handle(e);
      fViewModel.ShowSearchPage();
    }

    //
    private void _Handle(AddFolder e)
    {
      // The folder is wrapped in a create package and republished as a Create command.
      var pkg = new Common.Packages.CreatePackage(e.Folder, false);
      var cmd = new Common.Commands.Create(pkg);
      _PubSub.Publish(cmd);
    }

    // из Search
    private void _Handle(RunSearch e)
    {
      _StartSearch();
      fSearch.Execute(e.SavedSearch, fCts.Token);
    }

    //
    private void _Handle(AdvSearch e)
    {
      _StartSearch();
      fSearch.Execute(
          e.Text, e.Where, e.ObjectType, e.Conditions,
          fCts.Token
      );
    }

    //
    private void _Handle(GotoNav e)
    {
      fViewModel.ShowBrowserPage();
    }

    //
    private void _Handle(GotoSearch e)
    {
      // If the search page model is not loaded yet, the request goes through the browser page
      // model instead of switching pages directly.
      if (_SearchPageModel.IsLoaded)
      {
        fViewModel.ShowSearchPage();
      }
      else
      {
        _BrowserPageModel.RequestAdvSearch();
      }
    }

    //
    private void _Handle(GotoResults e)
    {
      fViewModel.ShowResultsPage();
    }

    // из Browser при рефреше, из Search-а по результату поиска
    private void _Handle(QueryExecuted e)
    {
      // Only messages with a null Trigger are handled; any QueryExecuted that has a Trigger is
      // ignored here.
      if (e.Trigger == null)
      {
        _ResultsPageModel.Handle(e);
        fViewModel.ShowResultsPage();
      }
    }

    // из Browser: ошибка при выборке данных объекта и его подчиенных,
    //             из Search: ошибка при поиске
    private void _Handle(QueryFailed e)
    {
      if (e.Trigger == null)
      {
        // On failure the progress page is shown with the error message in place of the search
        // text.
        _StartWithProgressPage(e.Message);
      }
    }

    //
    private void _Handle(RequestClose e)
    {
      // RequestClose can arrive before any StartWith has assigned fViewModel, so it is checked for
      // null here.
      if (fViewModel != null)
      {
        fViewModel.RaiseRequestClose();
      }
    }

    //
    private void _SelectDocument(Selection sel)
    {
      _PubSub.Publish(new SelectDone(sel));
    }

    //
    private void _SelectFolder(Selection sel)
    {
      _PubSub.Publish(new SelectDone(sel));
    }

    //
    private void _Edit(Selection sel)
    {
      _PubSub.Publish(new SelectDone(sel, "Edit"));
    }

    //
    private void _View(Selection sel)
    {
      _PubSub.Publish(new SelectDone(sel, "View"));
    }

    //
    private BrowserPageModel _BrowserPageModel
    {
      get { return fViewModel.BrowserPageModel; }
    }

    //
    private SearchPageModel _SearchPageModel
    {
      get { return fViewModel.SearchPageModel; }
    }

    //
    private ResultsPageModel _ResultsPageModel
    {
      get { return fViewModel.ResultsPageModel; }
    }

    //
    private ProgressPageModel _ProgressPageModel
    {
      get { return fViewModel.ProgressPageModel; }
    }

    //
    private void _Subscribe()
    {
      _PubSub
      .Subscribe<FastSearch>(_Handle)
      .Subscribe<Commands.RequestAdvSearch>(_Handle)
      .Subscribe<AddFolder>(_Handle)
      //
      .Subscribe<RunSearch>(_Handle)
      .Subscribe<AdvSearch>(_Handle)
      .Subscribe<GotoNav>(_Handle)
      .Subscribe<GotoSearch>(_Handle)
      .Subscribe<GotoResults>(_Handle)
      //
      .Subscribe<QueryExecuted>(_Handle)
      .Subscribe<QueryFailed>(_Handle)
      .Subscribe<RequestClose>(_Handle)
      ;
    }

    // показ страниц в многостр. выборке объектов 
    private void _Initialize()
    {
      // The caption text is looked up in the Nls table under "Select_btnCancel", and the progress
      // page's cancel action calls _CancelSearch.
      var caption = new Holder<string>(_Nls["Select_btnCancel"]);
      _ProgressPageModel.Initialize(caption, new Action(_CancelSearch));
    }

    // выбор 1-й страницы по типу диалога выбора
    private void _SetupStartPage(SelectDocument cmd)
    {
      _StartWithBrowserPage();
    }

    //
    private void _SetupStartPage(SelectFolder cmd)
    {
      _StartWithBrowserPage();
    }

    //
    private void _StartWithBrowserPage()
    {
      fViewModel.ShowBrowserPage();
    }

    //
    private void _StartWithSearchPage()
    {
      fViewModel.ShowSearchPage();
    }

    //
    private void _StartWithProgressPage(string msg)
    {
      fViewModel.ShowProgressPage(msg);
    }

    //
    private void _StartSearch()
    {
      // The old search is cancelled and the token is replaced before the page changes, so results
      // from the previous query are tied to a cancelled token.
      _RenewSearch();

      var msg = _Nls["Select_Searching"];
      _StartWithProgressPage(msg);
    }

    //
    private void _CancelSearch()
    {
      _StopSearch();
      fViewModel.ShowSourcePage();
    }

    //
    private void _RenewSearch()
    {
      _StopSearch();
      fCts = new CancellationTokenSource();
    }

    //
    private void _StopSearch()
    {
      // fCts is null before the first search and after each stop; setting it to null after Dispose
      // keeps a second call from cancelling an already disposed source.
      if (fCts != null)
      {
        fCts.Cancel();
        fCts.Dispose();
      }
      fCts = null;
    }

    //
    private ISagaServices fServices;
    private IObjectDepot fDepot;
    private ViewFactory fFactory;
    private ISearch fSearch;
    private SelectViewModel fViewModel;
    //
    private string fId = "SelectSaga_" + Guid.NewGuid();
    private CancellationTokenSource fCts;
  }
}
