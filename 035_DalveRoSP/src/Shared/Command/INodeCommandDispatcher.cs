/*
 * Dispatcher contract with one entry point taking a CommandAcceptedEvent.
 */
using DalveRo.SP.Event;

namespace DalveRo.SP.Shared.Command
{
    internal interface INodeCommandDispatcher
    {
        void AcceptCommandRequest(CommandAcceptedEvent evt);
    }
}
