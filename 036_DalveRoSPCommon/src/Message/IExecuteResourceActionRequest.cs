/*
 * Request contract for running an action on resources addressed by locators. It includes a
 * progress monitor, hooks that gather locators from the edit and view caches and check-in text,
 * and per-locator cache and file lookups.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
    public interface IExecuteResourceActionRequest
	{
		int ActionKey { get; set; }

		SpActionInfo ActionInfo { get; set; }

		IProgressMonitor ProgressMonitor { get; set; }

		IEnumerable<ISpLocator> Locators { get; set; }

		/// <summary>
		/// Has only a getter, so callers cannot assign it the way they assign Locators.
		/// </summary>
		IEnumerable<ISpLocator> TargetLocators { get; }

        void CollectLocatorFromEditCache(Predicate<ISpLocator> filter);

        void CollectPinnedLocatorFromViewCache(Func<ISpLocator, string> collector);

        void CollectLocatorFromViewCache(Func<ISpLocator, string> collector);

		void CollectCheckinInfo(Func<ISpLocator, string> collector);

		string GetFreshCacheKeyForView(ISpLocator locator);

		bool HasFreshCacheKeyForView(ISpLocator locator);

		bool HasCacheForEdit(ISpLocator locator);

		string GetCacheKeyForView(ISpLocator locator);

		string FindLocalFilePath(ISpLocator locator);
	}
}
