/*
 * Search history host: runs a search for an execute-search event with a bool result, exposes a
 * node load service, removes a container view model, and tests whether a source object is the
 * host.
 */
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Search
{
    internal interface ISearchHistoryHostService
    {
        bool SearchSelectedContainer(ExecuteSearchRequestedEvent evt);

        IXNodeViewModelLoadService LoadService { get; }

        void RemoveViewModel(IXNodeViewModel container);

        bool IsRequestFromHost(object source);
    }
}
