using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.View
{
    /// <summary>
    /// Bindable view model for a search result row; it holds no members of its own.
    /// </summary>
    public sealed class ResultItem : BindableBase
    {
    }
}
