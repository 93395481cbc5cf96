/*
 * Filter panel contract: the fields and selectors to pick from, an observable list of IFilterItem
 * rows, commands to add a row and to apply the rows, and ShutDown for teardown.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Module.Dashboard.Site.Filter
{
    internal interface IFilterViewModel
    {
        ObservableCollection<IFieldInfo> FieldInfoItems { get; }
        IEnumerable<NamedSelector> Selectors { get; }
        ObservableCollection<IFilterItem> Items { get; }
        ICommand AddCommand { get; }
        ICommand ApplyCommand { get; }

        void ShutDown();
    }
}
