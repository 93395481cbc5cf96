/*
 * Message asking for a search to run: it carries the search package, the session to run it on and
 * a cancellation source, and exposes the plan's condition, display and order fields through
 * pass-through properties.
 */
using System.Collections.Generic;
using System.Threading;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Search
{
    using DalveRo.SPO.Domain.Fields;

    public sealed class ExecuteSearch : Message
    {
        readonly CancellationTokenSource fCts;

        public ExecuteSearch(
            string src,
            SearchPackage pkg,
            ISession session,
            CancellationTokenSource cts
        ) : base(src)
        {
            Package = pkg;
            Session = session;
            this.fCts = cts;
        }

        public SearchPackage Package { get; }

        public ISession Session { get; }

        /// <summary>
        /// Reads the source on each call, so cts must not be null, and a cancel made after
        /// construction shows up here.
        /// </summary>
        public bool IsCancelled
        {
            get { return fCts.IsCancellationRequested; }
        }

        /// <summary>
        /// These three read Package.QueryPlan on every access instead of keeping their own copy of
        /// the fields.
        /// </summary>
        public IEnumerable<IQueryField> ConditionFields
        {
            get { return Package.QueryPlan.ConditionFields; }
        }

        public IEnumerable<IQueryField> DisplayFields
        {
            get { return Package.QueryPlan.DisplayFields; }
        }

        public IEnumerable<ISortableField> OrderFields
        {
            get { return Package.QueryPlan.OrderFields; }
        }
    }
}
