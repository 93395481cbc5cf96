/*
 * Completion message built only from a source message.
 */
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Export
{
	public sealed class ExportDone : OperationDone
	{
		public ExportDone(Message src) : base(src)
		{
		}
	}
}
