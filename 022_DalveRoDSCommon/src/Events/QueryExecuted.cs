/*
 * QueryExecuted carries a query's trigger text, data, fetch status, objects and summary.
 * QueryFailed carries the trigger together with an error message.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Common.Events {
    public sealed class QueryExecuted {
        public string Trigger { get; set; }

        /// <summary>
        /// Data is dynamic, so member access on it is bound at run time, and any mismatch shows up
        /// only then.
        /// </summary>
        public dynamic Data { get; set; }

        public FetchStatus Status { get; set; }

        public IEnumerable<ICmsObject> Objects { get; set; }

        public string Summary { get; set; }
    }

    public sealed class QueryFailed {
        public string Trigger { get; set; }

        public string Message { get; set; }
    }
}
