/*
 * Event payload for a search request: it pairs the object that raised the request with the plan id
 * and the result-host id.
 */
using System;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Search.Plan.Builder;

namespace DalveRo.SP.Event
{
    internal class ExecuteSearchRequestedEvent
    {
        #region [ Constructors ]

        public ExecuteSearchRequestedEvent(String planId, Object source, SearchResultHostId hostId)
        {
            // The anonymous type is exposed as Object, so readers reach PlanId and HostId only
            // through dynamic or reflection.
            SearchInput = new { PlanId = planId, HostId = hostId };
            Source = source;
        }

        #endregion

        #region [ Properties ]

        public Object SearchInput { get; private set; }

        public Object Source { get; private set; }

        #endregion
    }
}
