/*
 * Message carrying an ISession; unlike ConnectSession, its Session can be replaced after
 * construction.
 */
namespace DalveRo.SPO.Domain.Connect
{
	public sealed class RequestConnect : Message
	{
		public RequestConnect(Message src, ISession session) : base(src)
		{
			Session = session;
		}

		public ISession Session { get; set; }
	}
}
