/*
 * Message that carries a map from ids to paths, passed on together with the source message it is
 * built from.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.Query.Messages
{
	internal sealed class CacheUpdated : Message
	{
		public CacheUpdated(Message src, IDictionary<string, string> idPathMap) : base(src)
		{
			IdPathMap = idPathMap;
		}

		public IDictionary<string, string> IdPathMap { get; }
	}
}
