/*
 * Result contract of a resource action that lists updated web URLs, updated nodes and removed
 * locators, with callbacks to collect cache data and drop edit-cache data.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
	public interface IExecuteResourceActionResponse : IExecuteActionResponse
	{
		IEnumerable<string> UpdatedRelativeWebUrls { get; }

		IEnumerable<IXNode> UpdatedNodes { get; }

        IEnumerable<ISpLocator> RemovedLocators { get; }

		bool Match(ISpLocator locator, IXNode node);

		void CollectCacheData(Action<SpContent> collector);

		void RemoveCacheDataForEdit(Action<IXNode> remover);
	}
}
