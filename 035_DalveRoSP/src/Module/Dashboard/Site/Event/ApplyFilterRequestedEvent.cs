/*
 * Carries an item predicate for applying a filter; the predicate can be set after construction.
 */
using System;


namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class ApplyFilterRequestedEvent
    {
        #region properties.

        public Predicate<object> FilterPredicate { get; set; }

        #endregion
    }
}
