/*
 * Carries a sequence of saved searches, which can be set.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class SavedSearchesReady {
        public IEnumerable<IDfSearch> Searches { get; set; }
    }
}
