/*
 * Edits the ordered filter list of a search plan. Commands add a placeholder filter after the
 * selected one, remove the selected filter or clear all filters, and each change refreshes command
 * states and notifies the mode monitor. A fields profile supplies the field list, which is handed
 * to every filter view model created here. Build prepares a fresh filters builder and passes it to
 * each filter in list order. Clone copies the field list and each filter under a new mode monitor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;
using DalveRo.SP.Search.Filter;
using DalveRo.SP.Search.Filter.Core;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.Extension;

namespace DalveRo.SP.Search.Core
{
    internal sealed class SearchFiltersViewModel : NotificationObject, ISearchFiltersViewModel
    {
        #region [ Fields ]

        private readonly IObjectModeMonitor     fModeMonitor;
        private readonly ILogicOperatorProvider fLogicOperatorProvider;
        private readonly ISelectOperatorProvider fSelectorProvider;

        private ISearchFilterViewModel fSelectedFilter;

        #endregion

        #region [ Constructors ]

        public SearchFiltersViewModel(IObjectModeMonitor modeMonitor, IFieldsProfile fieldsProfile, ILogicOperatorProvider logicOperatorProvider, ISelectOperatorProvider selectorProvider, ISearchFilters searchFilters)
            : this(modeMonitor, fieldsProfile, logicOperatorProvider, selectorProvider)
        {
            // This runs after Load in the constructor chain, so restored filters receive the
            // profile's filter fields.
            Initialize(searchFilters);
        }

        public SearchFiltersViewModel(IObjectModeMonitor modeMonitor, IFieldsProfile fieldsProfile, ILogicOperatorProvider logicOperatorProvider, ISelectOperatorProvider selectorProvider)
            : this(modeMonitor, logicOperatorProvider, selectorProvider)
        {
            Load(fieldsProfile);
        }

        /// <summary>
        /// Skips Load, so Clone can copy FilterFields directly instead of reading a profile.
        /// </summary>
        private SearchFiltersViewModel(IObjectModeMonitor modeMonitor, ILogicOperatorProvider logicOperatorProvider, ISelectOperatorProvider selectorProvider)
            : this()
        {
            fModeMonitor          = modeMonitor;
            fLogicOperatorProvider = logicOperatorProvider;
            fSelectorProvider      = selectorProvider;
            Filters               = new ObservableCollection<ISearchFilterViewModel>();
        }
        
        /// <summary>
        /// Commands are created first, before any field is assigned.
        /// </summary>
        private SearchFiltersViewModel()
        {
            _InitializeCommands();
        }

        #endregion
        
        #region [ Properties ]

        public IEnumerable<IFieldInfo> FilterFields { get; private set; }

        public ObservableCollection<ISearchFilterViewModel> Filters { get; set; }

        public ISearchFilterViewModel SelectedFilter
        {
            get { return fSelectedFilter; }
            set
            {
                if (SetValue(ref fSelectedFilter, value, () => SelectedFilter))
                {
                    // RemoveFilterCommand's availability depends on the selection, so states are
                    // refreshed when it changes.
                    _RefreshCommandStates();
                }
            }
        }

        public ICommand AddFilterCommand { get; private set; }

        public ICommand RemoveFilterCommand { get; private set; }

        public ICommand RemoveAllFiltersCommand { get; private set; }

        #endregion

        #region [ Methods ]

        #region [ ISearchFiltersViewModel methods ]

        public void Initialize(ISearchFilters searchFilters)
        {
            // Existing filters are dropped even when null is passed, so null leaves an empty list.
            Filters.Clear();

            if (searchFilters == null)
            {
                return;
            }

            Filters.AddRange(searchFilters.Filters.Select(f => new SearchFilterViewModel(fModeMonitor, FilterFields, fLogicOperatorProvider, fSelectorProvider, f)));
        }

        public void Load(IFieldsProfile fieldsProfile)
        {
            // A null profile gives an empty array instead of null, so filters always receive a
            // field list.
            FilterFields          = fieldsProfile == null ? new IFieldInfo[0] : fieldsProfile.FilterFields;
        }

        public void Reload(IFieldsProfile fieldsProfile)
        {
            Load(fieldsProfile);
            // Existing filters are kept and reloaded against the new profile rather than rebuilt.
            Filters.ForEach(f => f.Reload(fieldsProfile));
            
            RaiseAllPropertiesChanged();
        }

        public ISearchPlanBuilder Build(ISearchFiltersBuilder builder)
        {
            // Prepare supplies the builder that every filter writes into, one filter after another
            // in list order.
            var newBuilder = builder.Prepare();
            Filters.ForEach(f => f.Build(newBuilder));

            return newBuilder.Build();
        }

        public ISearchFiltersViewModel Clone(IObjectModeMonitor modeMonitor)
        {
            // Shares the same FilterFields and operator providers and clones only the filters. The
            // clone starts with no selected filter.
            var clone = new SearchFiltersViewModel(modeMonitor, fLogicOperatorProvider, fSelectorProvider) { FilterFields = FilterFields};
            clone.Filters.AddRange(Filters.Select(f => f.Clone(modeMonitor)));

            return clone;
        }

        public void Reset()
        {
            // Going through the command path also refreshes command states and notifies the
            // monitor.
            _RemoveAllFilters();
        }

        #endregion

        #region [ Command methods ]

        private void _AddFilter()
        {
            var newFilter = _CreateFilterPlaceholder();

            Filters.InsertAfter(fSelectedFilter, newFilter);

            // Selecting the new filter makes the next add insert after it.
            SelectedFilter = newFilter;

            _RefreshAndNotify();
        }

        private void _RemoveFilter()
        {
            // Guarded by _CanRemoveFilter; if the selected filter is not in the list, Remove just
            // returns false.
            Filters.Remove(SelectedFilter);

            SelectedFilter = null;

            // The selection setter does not cover the filter count that _CanRemoveAllFilters
            // checks, so this refresh is still needed.
            _RefreshAndNotify();
        }

        private Boolean _CanRemoveFilter()
        {
            return fSelectedFilter != null;
        }

        private void _RemoveAllFilters()
        {
            Filters.Clear();

            SelectedFilter = null;
            
            _RefreshAndNotify();
        }

        private Boolean _CanRemoveAllFilters()
        {
            // Enabled only while at least one filter exists.
            return !Filters.IsEmpty();
        }
                
        #endregion
        
        private void _InitializeCommands()
        {
            // Adding has no guard and is always enabled.
            AddFilterCommand      = new DelegateCommand(_AddFilter);
            RemoveFilterCommand   = new DelegateCommand(_RemoveFilter, _CanRemoveFilter);
            RemoveAllFiltersCommand = new DelegateCommand(_RemoveAllFilters, _CanRemoveAllFilters);
        }

        private void _RefreshCommandStates()
        {
            // All three commands are refreshed together, whatever changed.
            new[] { AddFilterCommand, RemoveFilterCommand, RemoveAllFiltersCommand }.UpdateCommandStates();
        }

        private void _RefreshAndNotify()
        {
            _RefreshCommandStates();
            fModeMonitor.NotifyChange();
        }

        private ISearchFilterViewModel _CreateFilterPlaceholder()
        {
            // The placeholder gets no filter model, unlike the filters restored in Initialize.
            return new SearchFilterViewModel(fModeMonitor, FilterFields, fLogicOperatorProvider, fSelectorProvider);
        }

        #endregion
    }
}
