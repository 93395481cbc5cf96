/*
 * Queries locations for the given paths; handlers fill UrlLocations and WebLocations, which
 * otherwise stay null.
 */
using System.Collections.Generic;

namespace DalveRo.SP.Common.Event
{
    public sealed class QueryLocationRequestedEvent
    {
        #region Constructor

        public QueryLocationRequestedEvent(IEnumerable<string> from)
        {
            // A null input becomes an empty array, so Paths is never null.
            Paths = from ?? new string[0];
        }

        #endregion

        #region Public Properties

        public IEnumerable<string> Paths { get; private set; }

        public IEnumerable<string> UrlLocations { get; set; }

        public IEnumerable<string> WebLocations { get; set; }

        #endregion
    }
}
