/*
 * Exposes a title and a view manager. ViewManager binds to this namespace's own
 * IInlineViewManager, because the enclosing namespace is searched before the using directive.
 */
using DalveRo.SP.Shared.Site;

namespace DalveRo.SP.Module.Operation
{
    internal interface IOperationViewModel
    {
        string DialogTitle { get; }
        IInlineViewManager ViewManager { get; }
    }
}
