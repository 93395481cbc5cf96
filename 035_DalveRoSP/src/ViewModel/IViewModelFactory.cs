/*
 * Joins two view-data visitor interfaces and adds TakeResult, generic over any class type the
 * caller names.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.ViewData;

namespace DalveRo.SP.ViewModel
{
    interface IViewModelFactory : IXViewDataVisitor, IPseudoNodeViewDataVisitor
    {
        TResult TakeResult<TResult>() where TResult : class;
    }
}
