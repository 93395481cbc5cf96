/*
 * Message that asks for the site of an entry id; Site stays null until it is assigned.
 */
using DalveRo.SPO.Domain.Cms;
namespace DalveRo.SPO.Domain.Connect
{
	public sealed class QuerySite : Message
	{
		public QuerySite(Message src, string eid) : base(src)
		{
			EntryId = eid;
		}

		public string EntryId { get; }

		public CmsSite Site { get; set; }
	}
}
