/*
 * Exposes a settable IProgressMonitor so callers can attach progress reporting to implementers.
 */
namespace DalveRo.Library.Feature
{
	public interface IProgressAware
	{
		IProgressMonitor ProgressMonitor { get; set; }
	}
}
