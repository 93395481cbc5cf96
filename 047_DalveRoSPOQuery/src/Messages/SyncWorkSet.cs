/*
 * Message that passes a sync result on, built from a source message.
 */
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Query.Messages
{
	internal sealed class SyncWorkSet : Message
	{
		public SyncWorkSet(Message src, CmsSyncResult syncResult) : base(src)
		{
			SyncResult = syncResult;
		}

		public CmsSyncResult SyncResult { get; }
	}
}
