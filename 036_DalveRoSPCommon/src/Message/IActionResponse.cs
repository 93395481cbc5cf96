/*
 * Response contract that is initializable and error-aware and carries an ActionResult.
 */
using DalveRo.Library.Feature;
using DalveRo.Library.Work;

namespace DalveRo.SP.Common.Message
{
	public interface IActionResponse : IInitializable, IErrorAware
    {
		ActionResult ActionResult { get; set; }
	}
}
