/*
 * A message with no data of its own.
 */
namespace DalveRo.SPO.Domain.Dnd
{
	public sealed class EndDrag : Message
	{
	}
}
