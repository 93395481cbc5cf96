/*
 * Declares StartClosing, whose bool result is set by each implementer.
 */
namespace DalveRo.Library.Feature
{
	public interface ICloseAware
	{
		bool StartClosing();
	}
}
