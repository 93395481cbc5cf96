/*
 * Message carrying a ServerData value, built from a source message.
 */
namespace DalveRo.SPO.Domain.Connect
{
	public sealed class ServerDataFetched : Message
	{
		public ServerDataFetched(Message src, ServerData data) : base(src)
		{
			Data = data;
		}

		public ServerData Data { get; }
	}
}
