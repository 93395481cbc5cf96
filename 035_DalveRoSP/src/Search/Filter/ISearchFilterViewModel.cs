/*
 * One search filter row: a combiner chosen from a list, a field chosen from the filter fields, a
 * selector from an observable operator list, and a replaceable value view model. It can build into
 * a filters builder, reload against a fields profile, and be cloned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan.Builder;

namespace DalveRo.SP.Search.Filter
{
    internal interface ISearchFilterViewModel
    {
        NamedLogicOperator Combiner { get; set; }
        IEnumerable<NamedLogicOperator> Combiners { get; }
        IFieldInfo Field { get; set; }
        IEnumerable<IFieldInfo> FilterFields { get; }
        NamedSelector Selector { get; set; }
        ObservableCollection<NamedSelector> Operators { get; }
        ISearchFilterValueViewModel Value { get; set; }

        /// <summary>
        /// Build here returns void, while the Build methods of the meta, fields and filters parts
        /// return ISearchPlanBuilder.
        /// </summary>
        void Build(ISearchFiltersBuilder builder);

        void Reload(IFieldsProfile fieldsProfile);

        ISearchFilterViewModel Clone(IObjectModeMonitor modeMonitor);
    }
}
