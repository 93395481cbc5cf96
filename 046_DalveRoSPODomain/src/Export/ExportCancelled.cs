/*
 * A message with no data of its own.
 */
namespace DalveRo.SPO.Domain.Export
{
	public sealed class ExportCancelled : Message
	{
	}
}
