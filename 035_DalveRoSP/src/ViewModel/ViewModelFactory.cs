/*
 * Visitor that turns view data into the matching view model. Each Visit overload creates a node,
 * container or search-result view model with a fresh UnitOfWork and parks it in one field, and
 * TakeResult hands it out once. Callers must visit and then take on the same instance in turn,
 * because a second Visit overwrites a result that has not been taken.
 */
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.ViewData;
using DalveRo.Library.X;
using DalveRo.Library.Work;
using System;

namespace DalveRo.SP.ViewModel
{
    internal class ViewModelFactory : IViewModelFactory, IXViewDataVisitor, IPseudoNodeViewDataVisitor
    {
        public void Visit(IXNodeViewData viewData)
        {
            _CreateViewModel<IXNodeViewData, SpNodeViewModel>(viewData);
        }

        public void Visit(IXContainerViewData viewData)
        {
            _CreateViewModel<IXContainerViewData, SpContainerViewModel>(viewData);
        }

        public void Visit(ISearchResultNodeViewData viewData)
        {
            _CreateViewModel<ISearchResultNodeViewData, SearchResultNodeViewModel>(viewData);
        }

        public TResult TakeResult<TResult>()
            where TResult : class
        {
            try
            {
                // The finally block clears the field even when the cast fails, so asking for a
                // mismatched TResult returns null and loses the result.
                return fResult as TResult;
            }
            finally
            {
                fResult = null;
            }
        }

        private void _CreateViewModel<TViewData, TViewModel>(TViewData viewData)
            where TViewData : class
            where TViewModel : class
        {
            // Null view data leaves a null result. Otherwise TViewModel needs a public constructor
            // that takes a UnitOfWork and the view data, or CreateInstance throws at run time.
            fResult = viewData == null
                ? null
                : Activator.CreateInstance(typeof(TViewModel), new UnitOfWork(), viewData);
        }



        private object fResult;
    }
}
