/*
 * Search-view options read from JSON under dotted keys: whether the results filter is shown, and
 * the summary mode, which starts as SummaryMode.Visible.
 */
using Newtonsoft.Json;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.Domain.Search
{
    public sealed class SearchInput : DataBag<SearchInput>
    {
        [JsonProperty("search.results.filter.visible")]
        public bool ResultsFilterVisible { get; set; }

        [JsonProperty("search.results.summary.mode")]
        public int ResultsSummaryMode { get; set; } = SummaryMode.Visible;

        /// <summary>
        /// Each read returns a new instance.
        /// </summary>
        public static SearchInput Default
        {
            get { return new SearchInput(); }
        }
    }
}
