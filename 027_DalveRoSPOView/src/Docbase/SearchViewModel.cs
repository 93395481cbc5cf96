/*
 * Exposes as Nls, for binding, the object that the given INls creates for "SearchView".
 */
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class SearchViewModel : BindableBase
    {
        public SearchViewModel(INls nls)
        {
            Nls = nls.Create("SearchView");
        }
        public object Nls { get; }
    }
}
