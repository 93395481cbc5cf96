/*
 * Holds up to three filter rows and the fields a row can choose from, and turns them into
 * predicates over IXNodeViewModel objects that it publishes in an ApplyFilterRequestedEvent. A
 * ShowFilterRequestedEvent clears both collections, refills the field list sorted by display name
 * and adds one blank row. AddCommand and remove-row events change the row list, and each change
 * refreshes both commands, whose enabled state depends on the row count. ApplyCommand joins all
 * rows with AND, while a quick-filter event builds a predicate from a single text value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain;
using DalveRo.SP.Module.Dashboard.Site.Event;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site.Filter.Core
{
  internal sealed class FilterViewModel : ViewModelBase, IFilterViewModel
  {
    private readonly ISelectOperatorProvider fSelectorProvider;
    private readonly ObservableCollection<IFieldInfo>
      fFieldInfoItems = new ObservableCollection<IFieldInfo>();
    private readonly ObservableCollection<IFilterItem>
      fFilterItems = new ObservableCollection<IFilterItem>();

    public FilterViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
      ISelectOperatorProvider selectorProvider)
      : base(xspProvider, prismProvider)
    {
      fSelectorProvider = selectorProvider;

      _SubscribeEvents();
      _InitializeCommands();
    }

    public ObservableCollection<IFieldInfo> FieldInfoItems
    {
      get { return fFieldInfoItems; }
    }

    public IEnumerable<NamedSelector> Selectors
    {
      get { return fSelectorProvider.TextSelectors; }
    }

    public ObservableCollection<IFilterItem> Items
    {
      get { return fFilterItems; }
    }

    public ICommand AddCommand { get; private set; }
    public ICommand ApplyCommand { get; private set; }

    private void _OnShowFilterRequested(ShowFilterRequestedEvent evt)
    {
      // Clears first because _Initialize appends, so fields and rows from an earlier session would
      // otherwise remain.
      _Reset();
      _Initialize(evt);
    }

    private void _OnCloseFilter()
    {
      _Reset();
    }

    private void _OnRemoveFilterItemRequested(RemoveFilterItemRequestedEvent evt)
    {
      // If the last row is removed, Apply becomes disabled once the command states are refreshed.
      fFilterItems.Remove(evt.FilterItem);
      _UpdateDisplay();
    }

    private void _OnApplyQuickFilterRequested(ApplyQuickFilterRequestedEvent evt)
    {
      string filterValue = evt.FilterValue;

      // One matcher is created per request and shared by every node the predicate tests;
      // filterValue is captured by the lambda.
      var matcher = new StringMatcher();
      _RequestFilter(obj =>
      {
        var node = obj as IXNodeViewModel;
        // Objects that are not IXNodeViewModel never match.
        return node != null && node.HasValue(filterValue, matcher);
      });
    }

    private void _AddFilter()
    {
      fFilterItems.Add(new FilterItem(_PubSub));
      _UpdateDisplay();
    }

    private bool _CanAddFilter()
    {
      // Caps the rows at three: with 2 rows Add stays enabled, with 3 it is disabled.
      return fFilterItems.Count < 3;
    }

    private void _ApplyFilter()
    {
      // Copies of the rows, so later unapplied edits or a reset do not change the applied filter.
      var items = fFilterItems.Select(f => new FilterItem(_PubSub) { FieldInfo = f.FieldInfo, Selector = f.Selector, Target = f.Target }).ToList();
      // The predicate reads the copied list, so it keeps the rows as they were when Apply ran.
      _RequestFilter(obj =>
      {
        var node = obj as IXNodeViewModel;
        // AND across rows: All stops at the first row whose Evaluate returns false.
        return node != null && items.All(f => f.Evaluate(node));
      });
    }

    private bool _CanApplyFilter()
    {
      // Apply needs at least one row, so the applied predicate always has a row to test.
      return !fFilterItems.IsEmpty();
    }

    private void _SubscribeEvents()
    {
      _PubSub.Subscribe<ShowFilterRequestedEvent>(_OnShowFilterRequested);
      _PubSub.Subscribe<RemoveFilterItemRequestedEvent>(_OnRemoveFilterItemRequested);
      _PubSub.Subscribe<ApplyQuickFilterRequestedEvent>(_OnApplyQuickFilterRequested);
    }

    private void _InitializeCommands()
    {
      // Prism DelegateCommand pairs each action with its can-execute check.
      AddCommand = new DelegateCommand(_AddFilter, _CanAddFilter);
      ApplyCommand = new DelegateCommand(_ApplyFilter, _CanApplyFilter);
    }

    private void _UpdateDisplay()
    {
      // Both commands are refreshed because both checks depend on fFilterItems.Count.
      _UpdateCommandStates(new ICommand[] { AddCommand, ApplyCommand});
    }

    private void _Reset()
    {
      fFieldInfoItems.Clear();
      fFilterItems.Clear();
    }

    private void _Initialize(ShowFilterRequestedEvent evt)
    {
      // The field list is shown sorted by DisplayName.
      fFieldInfoItems.AddRange(evt.FieldInfoCollection.OrderBy(f => f.DisplayName));
      // Starts with one blank row, so Apply is enabled at once and Add allows two more rows.
      fFilterItems.Add(new FilterItem(_PubSub));
      _UpdateDisplay();
    }

    private bool _FilterNode(object obj)
    {
      var node = obj as IXNodeViewModel;
      return node != null && fFilterItems.All(f => f.Evaluate(node));
    }

    private void _RequestFilter(Predicate<object> predicate)
    {
      _PubSub.Publish<ApplyFilterRequestedEvent>(new ApplyFilterRequestedEvent
      {
        FilterPredicate = predicate
      });
    }
  }
}
