/*
 * One dashboard filter row: a field, a named selector and a target string, with a clear command, a
 * validity flag, and Evaluate, which tests a node view model against the row.
 */
using System.Windows.Input;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Profile;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site.Filter
{
    internal interface IFilterItem
    {
        IFieldInfo FieldInfo { get; }
        NamedSelector Selector { get; }
        string Target { get; }
        ICommand ClearCommand { get; }
        bool IsValid { get; }
        bool Evaluate(IXNodeViewModel node);
    }
}
