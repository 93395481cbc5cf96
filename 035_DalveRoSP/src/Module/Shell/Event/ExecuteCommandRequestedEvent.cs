/*
 * Immutable message pairing node view models with an integer action key; Nodes keeps the given
 * sequence as is, so a lazy query is enumerated anew by each reader.
 */
using System.Collections.Generic;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Shell.Event
{
    internal sealed class ExecuteCommandRequestedEvent
    {
        public ExecuteCommandRequestedEvent(IEnumerable<IXNodeViewModel> nodes,
                                            int actionKey)
        {
            Nodes = nodes;
            ActionKey = actionKey;
        }

        public IEnumerable<IXNodeViewModel> Nodes { get; private set; }

        public int ActionKey { get; private set; }
    }
}
