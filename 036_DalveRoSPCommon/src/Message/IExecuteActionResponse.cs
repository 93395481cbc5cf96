/*
 * Action response that names its action key and takes a publisher to announce that it ran.
 */
using DalveRo.Library;
using DalveRo.Library.Feature;

namespace DalveRo.SP.Common.Message
{
	public interface IExecuteActionResponse : IActionResponse
	{
        int ActionKey { get; }

		void NotifyActionExecuted(IPublisher publisher);
	}
}
