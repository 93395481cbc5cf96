/*
 * Message that asks for a session by chronicle id; Session is left unset by the constructor and
 * has a public setter.
 */
namespace DalveRo.SPO.Domain.Connect
{
	public sealed class FindSession : Message
	{
		public FindSession(Message src, string chronicleId) : base(src)
		{
			ChronicleId = chronicleId;
		}

		public string ChronicleId { get; }

		public ISession Session { get; set; }
	}
}
