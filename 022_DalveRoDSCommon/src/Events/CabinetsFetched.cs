/*
 * Carries a sequence of cabinet data, which can be set.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class CabinetsFetched {
        public IEnumerable<ICmsData> Data { get; set; }
    }
}
