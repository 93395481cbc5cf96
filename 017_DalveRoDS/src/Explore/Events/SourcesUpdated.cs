using System.Collections.Generic;

namespace DalveRo.DS.Explore.Events
{
    /// <summary>
    /// The source folders the user confirmed; null when the picker was cancelled.
    /// </summary>
    internal sealed class SourcesUpdated
    {
        public IEnumerable<string> Sources { get; set; }
    }
}
