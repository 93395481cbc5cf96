/*
 * Fetch response that adds the fetched container's child nodes.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Message
{
	public interface IFetchContainerResponse : IFetchItemResponse
	{
		IEnumerable<IXNode> Children { get; }
	}
}
