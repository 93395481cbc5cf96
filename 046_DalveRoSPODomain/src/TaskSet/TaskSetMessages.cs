using Newtonsoft.Json;

namespace DalveRo.SPO.Domain.TaskSet {
    /// <summary>
    /// Asks the editor to bring up its task manager pane, where the task set shows results.
    /// </summary>
    public sealed class ShowTaskman : Message {
        public ShowTaskman(Message src) : base(src) { }
    }

    /// <summary>
    /// How search results show their summary rows; the values follow the data grid's row-details
    /// modes (collapsed, visible, visible when selected).
    /// </summary>
    public enum ResultsSummaryMode {
        None,
        Anchored,
        Active
    }

    /// <summary>
    /// Saved choices of the task set's results page.
    /// </summary>
    public sealed class TaskSetInput : DataBag<TaskSetInput> {
        public static TaskSetInput Default => new TaskSetInput();

        [JsonProperty("taskset.results.filter.visible")]
        public bool ResultsFilterVisible { get; set; }

        [JsonProperty("taskset.results.summary.mode")]
        public ResultsSummaryMode ResultsSummaryMode { get; set; } = ResultsSummaryMode.Anchored;
    }
}
