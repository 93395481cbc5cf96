/*
 * Sort-field list contract parallel to the display-field one: observable IOrderByFieldViewModel
 * items, selection and delete commands, the same Initialize signature and a Clone that takes a
 * mode monitor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan;

namespace DalveRo.SP.Search.Field
{
    internal interface IOrderByFieldsViewModel
    {
        ObservableCollection<IOrderByFieldViewModel> Fields { get; }
        ICommand SelectionChangedCommand { get; }
        ICommand DeleteCommand { get; }

        void Initialize(IEnumerable<IFieldInfo> allFields, IEnumerable<ISearchField> searchFields);

        IOrderByFieldsViewModel Clone(IObjectModeMonitor modeMonitor);
    }
}
