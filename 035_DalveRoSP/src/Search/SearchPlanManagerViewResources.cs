/*
 * Supplies a fixed list of resource name keys for the search plan manager view. Every key shares
 * the "ux" prefix, and most end in "Hint"; the rest name shared-search labels, a loading message,
 * search metadata and the filter options for shared, private and all plans. The class keeps no
 * state, so each read returns the same content.
 */
namespace DalveRo.SP.Search
{
    internal static class SearchPlanManagerViewResources
    {
        /// <summary>
        /// Each read builds a new array, so a caller that changes its copy does not affect later
        /// reads.
        /// </summary>
        public static string[] UxNamesToPreload
        {
            get
            {
                // The 35 entries are distinct and keep the order written here.
                return new[]
                    {
                        "uxSearchViewHint",
                        "uxSaveNewSearchHint",
                        "uxSaveSearchHint",
                        "uxRevertSearchHint",
                        "uxExecuteSearchHint",
                        "uxExitSearchHint",
                        "uxCloseSearchHint",
                        "uxAddSearchHint",
                        "uxNewSearchNameHint",
                        "uxSearchTargetHint",
                        "uxSearchRecursive",
                        "uxSearchShared",
                        "uxSearchSharedHint",
                        "uxRowLimitHint",
                        "uxAllFieldsHint",
                        "uxDisplayFieldsHint",
                        "uxOrderByFieldsHint",
                        "uxSearchMeta",
                        "uxSearchLoadingMessage",
                        "uxSearchPlanFilterHint",
                        "uxShowSharedSearchPlans",
                        "uxShowPrivateSearchPlans",
                        "uxShowAllSearchPlans",
                        "uxFilterListHint",
                        "uxAddFilterHint",
                        "uxFilterValueHint",
                        "uxFilterValueEditingHint",
                        "uxRemoveFilterHint",
                        "uxRemoveAllFiltersHint",
                        "uxSearchResultHost1Hint",
                        "uxSearchResultHost2Hint",
                        "uxSearchResultHost3Hint",
                        "uxSearchResultHost4Hint",
                        "uxAddNewSearchHint",
                        "uxAddNewSearchNameHint"
                    };
            }
        }
    }
}
