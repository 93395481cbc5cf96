/*
 * Empty marker event with no data; subscribers react to its type alone.
 */
namespace DalveRo.DS.Common.Events
{
	public sealed class LoginStarted
	{
	}
}
