/*
 * Message carrying a container, a session and an entry id for a fetched root web entry, built from
 * a source message.
 */
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Query.Messages
{
	public sealed class RootWebEntryFetched : Message
	{
		public RootWebEntryFetched(Message src, ICmsObject container, ISession session, string entryId) : base(src)
		{
			Container = container;
			Session = session;
			EntryId = entryId;
		}

		public ICmsObject Container { get; }
		public ISession Session { get; }
		public string EntryId { get; }
	}
}
