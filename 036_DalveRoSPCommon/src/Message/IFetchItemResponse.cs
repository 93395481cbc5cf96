/*
 * Cancellable response for a fetched item, giving its id, list id, node, web URLs, profile, source
 * and task key. Only SelfRemoved and ListId are settable.
 */
using System.Collections.Generic;

using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
	public interface IFetchItemResponse : IActionResponse, ICancellable
	{
		IXId ListId { get; set; }

		IXId Id { get; }

		IXNode Self { get; }

		IEnumerable<string> RelativeWebUrls { get; }

		bool SelfRemoved { get; set; }

		string ProfileName { get; }

        object Source { get; }

		TaskKey TaskKey { get; }
	}
}
