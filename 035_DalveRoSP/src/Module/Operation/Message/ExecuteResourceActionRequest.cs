/*
 * Carries one resource action to the site operator and records which of its locators are already
 * cached or have a checkin file. Each Collect method runs a caller-supplied check over Locators
 * once and keeps the hits in a lookup; the Get, Has and Find methods read those lookups back, and
 * TargetLocators leaves out locators with an edit cache or a fresh view cache key. Locators must
 * be set before any Collect call or TargetLocators read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;


namespace DalveRo.SP.Module.Operation.Message
{
    internal sealed class ExecuteResourceActionRequest: IExecuteResourceActionRequest
    {
        #region Property
        public int                                      ActionKey               {get; set;}
        public SpActionInfo                             ActionInfo              {get; set;}
        public IProgressMonitor                         ProgressMonitor         {get; set;}
        public IEnumerable<ISpLocator>                  Locators                {get; set;}
        public IEnumerable<ISpLocator>                  TargetLocators
        {
            get
            {
                // Recomputed on each read. Example: for A, B and C with A in the edit cache and B
                // holding a fresh view key, only C is returned; a plain view cache key does not
                // exclude a locator, and before any Collect call every locator is returned.
                return this.Locators.Where(locator => !this.HasCacheForEdit(locator)
                                                   && !this.HasFreshCacheKeyForView(locator)).ToArray();
            }
        }
        #endregion


        #region Private
        private IEnumerable<ISpLocator>                 fLocatorsWithEditCache          = new List<ISpLocator>();
        private IDictionary<ISpLocator, string>         fLocatorsWithFreshViewCache     = new Dictionary<ISpLocator, string>();
        private IDictionary<ISpLocator, string>         fLocatorsWithViewCache          = new Dictionary<ISpLocator, string>();
        private IDictionary<ISpLocator, string>         fCheckinInfo                    = new Dictionary<ISpLocator, string>();
        #endregion


        #region IOperationRequestMessage Member
        public void CollectLocatorFromEditCache(Predicate<ISpLocator> filter)
        {
            // The filter is applied at once and the matches kept as an array; a later call
            // replaces the earlier result.
            this.fLocatorsWithEditCache     = this.Locators.Where(locator => filter(locator)).ToArray();
        }
        public void CollectPinnedLocatorFromViewCache(Func<ISpLocator, string> collector)
        {
            // The collector is called once per locator now, and null or empty keys are dropped.
            // Locators must not repeat by ISpLocator equality, or ToDictionary throws.
            this.fLocatorsWithFreshViewCache    = this.Locators.Select(locator => new {locator, cacheKey = collector(locator)})
                                                               .Where(b => !string.IsNullOrEmpty(b.cacheKey))
                                                               .Select(b => new { locator = b.locator, cacheKey = b.cacheKey})
                                                               .ToDictionary(info => info.locator, info => info.cacheKey);
        }
        public void CollectLocatorFromViewCache(Func<ISpLocator, string> collector)
        {
            // Same as the pinned variant but fills the plain view cache table that
            // GetCacheKeyForView reads.
            this.fLocatorsWithViewCache     = this.Locators.Select(locator => new { locator, cacheKey = collector(locator)})
                                                           .Where(b => !string.IsNullOrEmpty(b.cacheKey))
                                                           .Select(b => new { locator = b.locator, cacheKey = b.cacheKey})
                                                           .ToDictionary(info => info.locator, info => info.cacheKey);
        }
        public void CollectCheckinInfo(Func<ISpLocator, string> collector)
        {
            // Locators whose collector returns null or empty get no checkin path recorded.
            this.fCheckinInfo               = this.Locators.Select(locator => new { locator, filepath = collector(locator)})
                                                           .Where(b => !string.IsNullOrEmpty(b.filepath))
                                                           .Select(b => new { locator = b.locator, path = b.filepath})
                                                           .ToDictionary(info => info.locator, info => info.path);
        }

        public string GetFreshCacheKeyForView(ISpLocator locator)
        {
            // Missing locators give an empty string, which HasFreshCacheKeyForView treats as no
            // key.
            if(!this.fLocatorsWithFreshViewCache.ContainsKey(locator))
            {
                return string.Empty;
            }
            return this.fLocatorsWithFreshViewCache[locator];
        }
        public bool HasFreshCacheKeyForView(ISpLocator locator)
        {
            return !string.IsNullOrEmpty(this.GetFreshCacheKeyForView(locator));
        }
        public bool HasCacheForEdit(ISpLocator locator)
        {
            // Linear Contains over the array from the last CollectLocatorFromEditCache; false when
            // that was never called.
            return this.fLocatorsWithEditCache.Contains(locator);
        }
        public string GetCacheKeyForView(ISpLocator locator)
        {
            if(!this.fLocatorsWithViewCache.ContainsKey(locator))
            {
                return string.Empty;
            }
            return this.fLocatorsWithViewCache[locator];
        }
        public string FindLocalFilePath(ISpLocator locator)
        {
            // Empty string when no local path was collected for this locator.
            if(!this.fCheckinInfo.ContainsKey(locator))
            {
                return string.Empty;
            }
            return this.fCheckinInfo[locator];
        }
        #endregion
    }
} // DalveRo.SP.Module.Operation.Message
