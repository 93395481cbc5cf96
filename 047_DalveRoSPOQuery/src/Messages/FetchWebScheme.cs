/*
 * Message asking for a web scheme to be fetched with the given session.
 */
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Query.Messages
{
	internal sealed class FetchWebScheme : Message
	{
		public FetchWebScheme(Message src, ISession session) : base(src)
		{
			Session = session;
		}

		public ISession Session { get; }
	}
}
