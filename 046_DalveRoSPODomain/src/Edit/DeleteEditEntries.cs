/*
 * Message listing unique ids whose edit entries are to be deleted.
 */
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.Edit
{
	public sealed class DeleteEditEntries : Message
	{
		public DeleteEditEntries(IEnumerable<string> uids)
		{
			UniqueIds = uids;
		}

		public IEnumerable<string> UniqueIds { get; }
	}
}
