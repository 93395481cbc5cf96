/*
 * Wraps a results view in browser mode so that a host can show search results, pick one or cancel.
 * The host sets Nls, calls Initialize with select and cancel callbacks and a SearchInput, then
 * calls Load for each result. The filter and summary menu actions write the user's choice to that
 * shared SearchInput, and _UpdateState then copies it onto the view. The input therefore holds the
 * display state. Purge releases the view.
 */
using Autofac;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.App.Search;
using DalveRo.SPO.App.View;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.View.Search;
using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace DalveRo.SPO.App.View.Search
{
  internal sealed class ResultsPageModel : BindableBase, IPurgeable
  {
    private IResultsViewModel fResultsView;
    private Action<CmsId> fSelect;
    private Action fCancel;
    private SearchInput fInput;

    //--------------------------------------------------
    #region Create and destroy

    public ResultsPageModel( IResultsViewModel resultsView )
    {
      fResultsView = resultsView;
      // Set in the constructor so the mode is already in place when Load initializes the view
      // without a session.
      fResultsView.IsBrowser = true;
    }

    public void Purge()
    {
      fResultsView?.Purge();
      this.Nullify();
    }

    #endregion
    #region Dependent properties

    public dynamic Nls { get; set; }
    public string ResultsStatus { get; internal set; }
    public object ResultsView => fResultsView;
    public MenuItemCollection FilterActions { get; private set; }
    public MenuItemCollection SummaryActions { get; private set; }

    #endregion
    #region Commands

    /// <summary>
    /// Each read of these command properties builds a new DelegateCommand.
    /// </summary>
    public ICommand OpenFilterActionsCommand => new DelegateCommand( () => { } );
    public ICommand OpenSummaryActionsCommand => new DelegateCommand( () => { } );
    public ICommand ClearSortCommand => new DelegateCommand( _ClearSort );
    public ICommand ActionCommand => new DelegateCommand( _Select );
    public ICommand CancelCommand => new DelegateCommand( _Cancel );

    #endregion
    #region Operations

    public void Load( ISearchResult result )
    {
      // The view is in browser mode: it neither drags nor runs actions, so it needs no session.
      fResultsView.Initialize( result, null );
      // Nls.ResultsStatus is used as a format string with the hit count as argument zero. For
      // example, a string of "{0} found" with HowMany 12 gives "12 found".
      ResultsStatus = string.Format( (string)Nls.ResultsStatus, result.HowMany );
      // The setter does not notify, so the binding is told here by hand.
      OnPropertyChanged( "ResultsStatus" );
    }

    public void Reset()
    {
      fResultsView.Reset();
    }

    public void Initialize( Action<CmsId> select, Action cancel, SearchInput input )
    {
      fSelect = select;
      fCancel = cancel;
      fInput = input;
      _InitializeFilterActions();
      _InitializeSummaryActions();
      // Pushes the input's stored filter and summary settings onto the view at once, so the view
      // starts out matching the input.
      _UpdateState();
    }

    private void _InitializeFilterActions()
    {
      // The labels come from the Nls name entries, not the empty first argument. Each item runs
      // one private handler.
      this.FilterActions = new MenuItemCollection()
      {
        new MenuItemViewModel( string.Empty, new DelegateCommand( _ShowFilters ) )
        { Name = (string)Nls.ShowFilters },
        new MenuItemViewModel( string.Empty, new DelegateCommand( _HideFilters  ) )
        { Name = (string)Nls.HideFilters },
        new MenuItemViewModel( string.Empty, new DelegateCommand( _ClearFilters  ) )
        { Name = (string)Nls.ClearFilters }
      };
      this.FilterActions.Enable();
    }

    private void _InitializeSummaryActions()
    {
      this.SummaryActions = new MenuItemCollection()
      {
        new MenuItemViewModel( string.Empty, new DelegateCommand( _ShowSummary ) )
        { Name = (string)Nls.ShowSummary },
        new MenuItemViewModel( string.Empty, new DelegateCommand( _HideSummary ) )
        { Name = (string)Nls.HideSummary },
        new MenuItemViewModel( string.Empty, new DelegateCommand( _ShowActiveSummary ) )
        { Name = (string)Nls.ShowActiveSummary }
      };
      this.SummaryActions.Enable();
    }

    private void _ShowFilters()
    {
      // Does nothing when there is no view. Otherwise it records the choice on the input and
      // reapplies it to the view.
      if ( fResultsView != null )
      {
        fInput.ResultsFilterVisible = true;
        _UpdateState();
      }
    }

    private void _HideFilters()
    {
      if ( fResultsView != null )
      {
        fInput.ResultsFilterVisible = false;
        _UpdateState();
      }
    }

    private void _ApplyFilters()
    {
      fResultsView?.ApplyFilters();
    }

    private void _ClearFilters()
    {
      fResultsView.ClearFilters();
    }

    private void _ShowSummary()
    {
      // The three summary actions differ only in which SummaryMode they store before the view is
      // refreshed.
      fInput.ResultsSummaryMode = SummaryMode.Visible;
      _UpdateState();
    }

    private void _HideSummary()
    {
      fInput.ResultsSummaryMode = SummaryMode.Hidden;
      _UpdateState();
    }

    private void _ShowActiveSummary()
    {
      fInput.ResultsSummaryMode = SummaryMode.ShowActive;
      _UpdateState();
    }

    private void _ClearSort()
    {
      fResultsView.ClearSort();
    }

    private void _Select()
    {
      // Hands the view's current selected id to the host. If no select callback was given, nothing
      // happens.
      fSelect?.Invoke( fResultsView.SelectedObjectId );
    }

    private void _Cancel()
    {
      fCancel?.Invoke();
    }

    private void _UpdateState()
    {
      // Before Initialize supplies an input there is nothing to copy, so the view keeps its
      // current state.
      if ( fInput != null )
      {
        fResultsView.IsFilterVisible = fInput.ResultsFilterVisible;
        fResultsView.SummaryVisibilityMode = fInput.ResultsSummaryMode;
      }
    }

    #endregion
  }
}
