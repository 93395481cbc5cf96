/*
 * List fetch request that adds the list's node data and web Guid.
 */
using System;

using DalveRo.Library.X;

namespace DalveRo.SP.Common.Message
{
	public interface IFetchListRequest : IFetchRequest
	{
		IXNodeData NodeData { get; }

		Guid WebGuid { get; }
	}
}
