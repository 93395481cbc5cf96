/*
 * Turns search actions into calls on the search history manager and matching published events.
 * Creating the root view model can reinitialise the history with only those results whose plan
 * still exists. It then builds a history node from the manager's view data. Loading and refreshing
 * share one path that sends a list-items query at normal or high severity. When the manager
 * rejects it, the user sees an error box and the result is deleted. Unload and delete calls update
 * the manager before publishing their event, so subscribers see the changed state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.Library.Packet;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Event;
using DalveRo.SP.Message;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.Packet;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Search
{
  internal sealed class SearchService : ISearchService
  {
    public SearchService(IXspServiceProvider xspProvider, IPubSub pubsub, IShellService shellService,
                         ISearchPlanManager searchPlanManager, ISearchHistoryManager searchResultManager)
    {
      fXspProvider = xspProvider;
      fPubSub = pubsub;
      fShellService = shellService;
      fSearchPlanManager = searchPlanManager;
      fSearchResultManager = searchResultManager;
    }

    public IXContainerViewModel CreateRootViewModel(IEnumerable<ISearchResultId> resultIds,
                                                    Func<IXViewData, IXNodeViewModel> viewModelFactory,
                                                    ISearchServiceProvider serviceProvider)
    {
      // A null resultIds keeps the existing history. Otherwise ids whose PlanId the plan manager
      // no longer contains are dropped; for example, three ids where one plan was removed
      // initialise two results.
      if (resultIds != null)
        fSearchResultManager.Initialize(resultIds.Where(rid => fSearchPlanManager.Contains(rid.PlanId)));
      var packet = fSearchResultManager.QuerySearchNodeViewData();
      // Select is deferred, so the factory runs each time childViewModels is enumerated, not here.
      var childViewModels = packet.ViewDataCollection.Select(viewModelFactory);
      return new SearchHistoryNodeViewModel(new UnitOfWork(), packet.ViewData, childViewModels, fXspProvider, serviceProvider);
    }

    public void LoadSearchResult(ISearchResultId resultId, IWorkPackage workPackage)
    {
      // Same path as a refresh, but the query carries normal severity instead of high.
      _RefreshSearchResult(resultId, workPackage, TaskSeverity.Normal);
    }

    public void RefreshSearchResult(ISearchResultId resultId, IWorkPackage workPackage)
    {
      _RefreshSearchResult(resultId, workPackage, TaskSeverity.High);
    }

    private void _RefreshSearchResult(ISearchResultId resultId, IWorkPackage workPackage, TaskSeverity taskSeverity)
    {
      var message = new QueryListItemsRequest(resultId)
      {
        TaskSeverity = taskSeverity,
        WorkPackage = workPackage
      };
      // A false result means the result could not be refreshed. The error text embeds the plan
      // name, and the deletion below also publishes SearchResultRemovedEvent.
      if (!fSearchResultManager.RefreshSearchResult(resultId, message))
      {
        var text = fXspProvider.Display.Emplace(NlsKey.NotFoundIntro, resultId.PlanName);
        fShellService.ErrorBox(text, string.Empty);
        DeleteSearchResult(resultId);
      }
    }

    public XContainerSelectionChangePacket NotifyContainerSelectionChanging(IXContainerViewModel container)
    {
      var evt = new ContainerSelectionChangingEvent(container);
      fPubSub.Publish(evt);
      // The flag is read after Publish returns, so only subscribers that set it during publishing
      // switch the mode to AutoLoad; otherwise loading is manual.
      var requestMode = evt.LoadChildrenRequested ? LoadRequestMode.AutoLoad : LoadRequestMode.ManualLoad;
      return new XContainerSelectionChangePacket(requestMode);
    }

    public void NotifyContainerSelectionChanged(IXContainerViewModel container)
    {
      var evt = new ContainerSelectionChangedEvent(container);
      fPubSub.Publish(evt);
    }

    public void NotifyContainerSelectionChanged(IXContainerViewModel container, ISearchResultId resultId)
    {
      // This overload publishes SearchResultUpdatedEvent carrying the result's display fields, not
      // ContainerSelectionChangedEvent.
      var incidence = fSearchResultManager.QueryDisplayFields(resultId);
      var evt = new SearchResultUpdatedEvent(container, incidence);
      fPubSub.Publish(evt);
    }

    public void UnloadSearchResult(ISearchResultId resultId)
    {
      fSearchResultManager.UnloadSearchResult(resultId);
      var evt = new SearchResultUnloadedEvent(resultId);
      fPubSub.Publish(evt);
    }

    public void DeleteSearchResult(ISearchResultId resultId)
    {
      fSearchResultManager.DeleteSearchResult(resultId);
      var evt = new SearchResultRemovedEvent(resultId);
      fPubSub.Publish(evt);
    }

    public void UnloadAllSearchResults()
    {
      fSearchResultManager.UnloadAllSearchResults();
      var evt = new AllSearchResultsUnloadedEvent();
      fPubSub.Publish(evt);
    }

    public void DeleteAllSearchResults()
    {
      fSearchResultManager.DeleteAllSearchResults();
      var evt = new AllSearchResultsRemovedEvent();
      fPubSub.Publish(evt);
    }

    public void ManageSearchPlans(object source)
    {
      var evt = new ManageSearchPlansRequestedEvent(source);
      fPubSub.Publish(evt);
    }

    public void CollapseAllRoots(IXNodeViewModel source)
    {
      var evt = new CollapseAllRootContainersRequestedEvent(source);
      fPubSub.Publish(evt);
    }

    private readonly IXspServiceProvider fXspProvider;
    /// <summary>
    /// Only Publish is used through this field.
    /// </summary>
    private readonly IPublisher fPubSub;
    private readonly IShellService fShellService;
    private readonly ISearchPlanManager fSearchPlanManager;
    private readonly ISearchHistoryManager fSearchResultManager;
  }
}
