/*
 * Message carrying an ISession, built on top of a source message.
 */
namespace DalveRo.SPO.Domain.Connect
{
	public sealed class ConnectSession : Message
	{
		public ConnectSession(Message src, ISession session) : base(src)
		{
			Session = session;
		}

		public ISession Session { get; }
	}
}
