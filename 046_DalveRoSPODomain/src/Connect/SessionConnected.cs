/*
 * Message carrying an ISession that is set once and read-only afterwards.
 */
namespace DalveRo.SPO.Domain.Connect
{
	public sealed class SessionConnected : Message
	{
		public SessionConnected(Message src, ISession session) : base(src)
		{
			Session = session;
		}

		public ISession Session { get; }
	}
}
