/*
 * Message that names a session either by chronicle id or by an ISession. Each constructor sets
 * only one of the two, so the other starts null.
 */
namespace DalveRo.SPO.Domain.Connect
{
	public sealed class QuerySession : Message
	{
		public QuerySession(Message src, string uid) : base(src)
		{
			ChronicleId = uid;
		}

		public QuerySession(Message src, ISession session) : base(src)
		{
			Session = session;
		}

		public string ChronicleId { get; }

		public ISession Session { get; set; }
	}
}
