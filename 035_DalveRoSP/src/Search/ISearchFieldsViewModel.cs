/*
 * Field selection for a plan: the full field list, a display manager and an order-by manager with
 * their field collections, and an add-display command. Load takes a fields profile, and Initialize
 * takes a plan's fields. Build feeds a fields builder and returns the plan builder, and Clone and
 * Reset complete the set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;
using DalveRo.SP.Search.Field;
using DalveRo.SP.ViewModel;

namespace DalveRo.SP.Search
{
    internal interface ISearchFieldsViewModel
    {
        bool ShouldLoad { get; }
        IEnumerable<IFieldInfo> AllFields { get; }
        IDisplayFieldsViewModel DisplayFieldsManager { get; }
        IOrderByFieldsViewModel OrderByFieldsManager { get; }

        /// <summary>
        /// These have the same element types as the managers' Fields collections.
        /// </summary>
        ObservableCollection<IFieldInfoViewModel> DisplayFields { get; }
        ObservableCollection<IOrderByFieldViewModel> OrderByFields { get; }
        ICommand AddDisplayFieldsCommand { get; }

        void Load(IFieldsProfile fieldsProfile);

        void Initialize(ISearchFields fields);

        ISearchPlanBuilder Build(ISearchFieldsBuilder builder);

        ISearchFieldsViewModel Clone(IObjectModeMonitor modeMonitor);

        void Reset();
    }
}
