/*
 * Sort field: a field view model that can be matched against others, with an ascending flag.
 */
using DalveRo.Library.Feature;
using DalveRo.SP.ViewModel;

namespace DalveRo.SP.Search.Field
{
    internal interface IOrderByFieldViewModel : IFieldInfoViewModel, IMatchable<IFieldInfoViewModel>
    {
        bool IsAscending { get; set; }
    }
}
