/*
 * Filter list for a plan: the filter fields, a replaceable observable list of filter rows with a
 * selection, and commands to add, remove one and remove all. Initialize takes a plan's filters,
 * Load and Reload take a fields profile, and Build feeds a filters builder and returns the plan
 * builder, alongside Clone and Reset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;
using DalveRo.SP.Search.Filter;

namespace DalveRo.SP.Search
{
    internal interface ISearchFiltersViewModel
    {
        IEnumerable<IFieldInfo> FilterFields { get; }
        /// <summary>
        /// Because Filters has a setter, code holding the old collection instance does not see the
        /// rows of a replacement.
        /// </summary>
        ObservableCollection<ISearchFilterViewModel> Filters { get; set; }
        ISearchFilterViewModel SelectedFilter { get; set; }
        ICommand AddFilterCommand { get; }
        ICommand RemoveFilterCommand { get; }
        ICommand RemoveAllFiltersCommand { get; }

        void Initialize(ISearchFilters searchFilters);

        void Load(IFieldsProfile fieldsProfile);

        void Reload(IFieldsProfile fieldsProfile);

        ISearchPlanBuilder Build(ISearchFiltersBuilder builder);

        ISearchFiltersViewModel Clone(IObjectModeMonitor modeMonitor);

        void Reset();
    }
}
