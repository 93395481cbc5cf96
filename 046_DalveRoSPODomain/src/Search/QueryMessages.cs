/*
 * Messages that move query-plan work along: fetching query data for a list, announcing that a plan
 * was added, and asking for a plan to be saved under a given name.
 */
namespace DalveRo.SPO.Domain.Search
{
    public sealed class FetchQueryData : Message
    {
        public FetchQueryData(Message src, string listId) : base(src)
        {
            ListId = listId;
        }

        public string ListId { get; }
    }

    public sealed class QueryPlanAdded : Message
    {
        /// <summary>
        /// Like the other messages, src is passed to the base constructor here.
        /// </summary>
        public QueryPlanAdded(Message src, QueryPlan plan) : base(src)
        {
            Plan = plan;
        }

        public QueryPlan Plan { get; }

        /// <summary>
        /// SourcePlan and WasNew are not set by the constructor; the sender fills them in after
        /// creating the message.
        /// </summary>
        public QueryPlan SourcePlan { get; set; }

        public bool WasNew { get; set; }
    }

    public sealed class SaveQueryPlan : Message
    {
        public SaveQueryPlan(Message src, QueryPlan plan, string name) : base(src)
        {
            Plan = plan;
            Name = name;
        }

        public QueryPlan Plan { get; }

        public string Name { get; }
    }
}
