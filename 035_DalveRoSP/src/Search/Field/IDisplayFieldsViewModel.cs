/*
 * Display-field list contract: an observable list of field view models, selection and delete
 * commands, initialization from all fields plus a plan's search fields, and a call that appends
 * more fields later.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.ViewModel;

namespace DalveRo.SP.Search.Field
{
    internal interface IDisplayFieldsViewModel
    {
        ObservableCollection<IFieldInfoViewModel> Fields { get; }
        ICommand SelectionChangedCommand { get; }
        ICommand DeleteCommand { get; }

        void Initialize(IEnumerable<IFieldInfo> allFields, IEnumerable<ISearchField> searchFields);

        void AddFields(IEnumerable<IFieldInfo> fields);

        /// <summary>
        /// Cloning takes a mode monitor, like the other search-part clones.
        /// </summary>
        IDisplayFieldsViewModel Clone(IObjectModeMonitor modeMonitor);
    }
}
