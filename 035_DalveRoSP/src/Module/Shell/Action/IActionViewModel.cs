/*
 * Action dialog contract: a title and an inline view manager.
 */
using DalveRo.SP.Shared.Site;

namespace DalveRo.SP.Module.Shell.Action
{
    internal interface IActionViewModel
    {
        string DialogTitle { get; }
        IInlineViewManager ViewManager { get; }
    }
}
