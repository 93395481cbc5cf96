/*
 * Pluggable shell feature: it builds a root container view model, says whether a node belongs to
 * it, updates or resets command states, and invokes an action by int key. It is also resettable
 * and can be shut down.
 */
using System.Collections.Generic;
using DalveRo.Library.Feature;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Shell.Base
{
    internal interface IShellFeatureController : IResetable, IShutDown
    {
        IEnumerable<ICommandViewModel> CommandCollection { get; }

        IXContainerViewModel CreateRoot();

        bool ShouldHandleNode(IXNodeViewModel node);

        bool UpdateCommandStates(IXNodeViewModel node, CommandMode mode);

        void ResetCommandStates();

        bool InvokeAction(IXNodeViewModel node, int actionKey);
    }
}
