/*
 * Event payload that wraps a resource action response, set once in the constructor and read-only
 * from outside.
 */
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Domain.Event {
	internal sealed class ResourceActionExecutedEvent {

	    public ResourceActionExecutedEvent(IExecuteResourceActionResponse response) {
	        Response = response;
	    }

	    public IExecuteResourceActionResponse Response { get; private set; }
	}
}
