/*
 * Event payload that wraps a node action response, set once in the constructor and read-only from
 * outside.
 */
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Domain.Event {
	internal sealed class NodeActionExecutedEvent {

	    public NodeActionExecutedEvent(IExecuteNodeActionResponse response) {
	        Response = response;
	    }

	    public IExecuteNodeActionResponse Response { get; private set; }
	}
}
