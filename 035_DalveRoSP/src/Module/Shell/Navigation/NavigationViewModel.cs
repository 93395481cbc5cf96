/*
 * Combines shell feature controllers (the site and search-history controllers passed to the
 * constructor) into one navigation tree view model, with one root container per controller.
 * Selection, command-state queries and action invocations are routed to those controllers. The
 * selected node, recorded through SelectionChangedCommand, decides which controller is active: the
 * first one, in registration order, whose ShouldHandleNode accepts it. CommandCollection exposes
 * that controller's commands. The search-history controller is given a predicate so it can check
 * whether a request came from one of this view model's root containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Extension;
using DalveRo.Library.X;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Shell.Base;
using DalveRo.SP.Module.Shell.Search;
using DalveRo.SP.Module.Shell.Site;
using DalveRo.SP.UserData;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Shell.Navigation
{
  sealed class NavigationViewModel : ViewModelBase, INavigationViewModel, ICommandAware
  {
    #region Constructors
    public NavigationViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider
      , ISiteController siteController, ISearchHistoryController searchHistoryController
      , IUserDataManager userDataManager)
      : base(xspProvider, prismProvider)
    {
      // Registration order matters: roots are created in this order, and _ActiveController asks
      // the site controller before the search-history controller.
      _RegisterController(siteController);
      fSearchHistoryController = _RegisterController(searchHistoryController);

      // _Initialize reads fSearchHistoryController, so it must run after that controller is
      // registered.
      _Initialize();
      _InitializeCommands();
      _SubscribeEvents();
      IsActive = true;
    }
    #endregion

    #region Implementation of INavigationViewModel
    #region Public Properties
    public IEnumerable<IXContainerViewModel> RootContainers
    {
      get { return fRootContainers; }
      private set { SetValue(ref fRootContainers, value, () => RootContainers); }
    }

    public IEnumerable<ICommandViewModel> CommandCollection
    {
      get
      {
        // With no selection, or no controller accepting the selected node, an empty array is
        // returned instead of null.
        if (_ActiveController != null) return _ActiveController.CommandCollection;
        return new ICommandViewModel[0];
      }
    }

    public bool? IsCommandCollectionVisible
    {
      private get { return fIsCommandCollectionVisible; }
      set
      {
        // On the first assignment, while the field is still null, any incoming value is replaced
        // by true, so the collection starts visible; later assignments are taken as given.
        if (fIsCommandCollectionVisible == null) value = true;
        if (SetValue(ref fIsCommandCollectionVisible, value, () => IsCommandCollectionVisible))
          _UpdateContextCommandStates();
      }
    }

    public ICommand SelectionChangedCommand { get; private set; }

    public ICommand ActionCommand { get; private set; }
    #endregion

    #region Public Methods
    public void UpdateCommandStates(object target, CommandMode mode = CommandMode.Dynamic)
    {
      var node = target as IXNodeViewModel;
      if (node == null) return;
      // Any stops at the first controller reporting a change, so later controllers are not asked;
      // a change raises CommandCollection so bindings read it again.
      if (fFeatureControllers.Any(c => c.UpdateCommandStates(node, mode)))
        RaisePropertyChanged(() => CommandCollection);
    }
    #endregion
    #endregion

    #region Overrides of ViewModelBase
    protected override void _InitializeCore()
    {
      // ToList materializes the roots so CreateRoot runs once per controller rather than on every
      // enumeration.
      RootContainers = fFeatureControllers.Select(c => c.CreateRoot()).ToList();
    }

    protected override void _ResetCore()
    {
      fFeatureControllers.ForEach(c => c.Reset());
      // Children are unloaded while the old root list is still reachable, just before it is
      // replaced.
      RootContainers.ForEach(c => c.UnloadChildren());

      RootContainers = new IXContainerViewModel[0];
      fSelectedNode = null;
      // Set to false, not null, so the next IsCommandCollectionVisible assignment after a reset is
      // not forced to true.
      fIsCommandCollectionVisible = false;
    }

    protected override void _ShutDownCore()
    {
      fFeatureControllers.ForEach(c => c.ShutDown());
    }
    #endregion

    #region Event Handlers
    private void _OnCollapseAllRootContainersRequested(CollapseAllRootContainersRequestedEvent evt)
    {
      // Only events from one of this view model's roots are handled; that root is selected before
      // every root collapses.
      if (!_TestRequestSource(evt.Source)) return;
      evt.Source.IsSelected = true;
      fRootContainers.ForEach(c => c.CollapseAll());
    }

    private void _SelectionChanged(object selectedNode)
    {
      fSelectedNode = selectedNode as IXNodeViewModel;
    }
    #endregion

    #region Properties
    private IShellFeatureController _ActiveController
    {
      get { return fFeatureControllers.FirstOrDefault(c => c.ShouldHandleNode(fSelectedNode)); }
    }
    #endregion

    #region Private Methods
    private T _RegisterController<T>(T controller) where T : class, IShellFeatureController
    {
      fFeatureControllers.Add(controller);
      return controller;
    }

    private void _Initialize()
    {
      fSearchHistoryController.RequestSourceTest = _TestRequestSource;
    }

    private void _InitializeCommands()
    {
      SelectionChangedCommand = new DelegateCommand<object>(_SelectionChanged);
      // The parameter is unboxed to int, so a null or non-int parameter makes the cast throw.
      ActionCommand = new DelegateCommand<object>(k => _InvokeAction((int)k));
    }

    private void _SubscribeEvents()
    {
      _PubSub.Subscribe<CollapseAllRootContainersRequestedEvent>(_OnCollapseAllRootContainersRequested);
    }

    private void _UpdateContextCommandStates()
    {
      // Command states are reset whenever the collection is hidden or unset (false or null), and
      // left alone when it is visible.
      if (fIsCommandCollectionVisible != true)
        fFeatureControllers.ForEach(c => c.ResetCommandStates());
    }

    private bool _TestRequestSource(object source)
    {
      // Reference identity decides membership; after a reset the root list is empty, so every test
      // fails.
      return fRootContainers.FirstOrDefault(c => ReferenceEquals(c, source)) != null;
    }

    private void _InvokeAction(int actionKey)
    {
      fFeatureControllers.DoUntil(c => c.InvokeAction(fSelectedNode, actionKey));
    }
    #endregion

    #region Fields
    private readonly List<IShellFeatureController> fFeatureControllers = new List<IShellFeatureController>();
    private readonly ISearchHistoryController fSearchHistoryController;
    private IEnumerable<IXContainerViewModel> fRootContainers = new IXContainerViewModel[0];
    private IXNodeViewModel fSelectedNode;
    private bool? fIsCommandCollectionVisible;
    #endregion
  }
}
