/*
 * Message carrying an id-to-path map as a sequence of key-value pairs, built from a source
 * message.
 */
using System.Collections.Generic;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.Query.Messages
{
	internal sealed class ViewContentUpdated : Message
	{
		public ViewContentUpdated(Message src, IEnumerable<KeyValue> idPathMap) : base(src)
		{
			IdPathMap = idPathMap;
		}

		public IEnumerable<KeyValue> IdPathMap { get; }
	}
}
