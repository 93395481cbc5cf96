/*
 * Message that asks for a session for an entry id, built from a string source rather than a
 * Message.
 */
using System;

namespace DalveRo.SPO.Domain.Connect
{
	public sealed class RequestSession : Message
	{
		public RequestSession(string src, string entryId) : base(src)
		{
			EntryId = entryId;
		}

		public string EntryId { get; }

		/// <summary>
		/// A message and its Type, stored here so they can travel with the request.
		/// </summary>
		public Message PendingMessage { get; set; }
		public Type PendingMessageType { get; set; }
	}
}
