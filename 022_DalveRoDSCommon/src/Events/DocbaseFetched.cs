/*
 * Carries a repository location, doc broker and host name, plus the list of repository names.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Events {
    public sealed class DocbaseFetched {
        public string Location { get; set; }

        public string DocBroker { get; set; }

        public string HostName { get; set; }

        public IEnumerable<string> RepoNames { get; set; }
    }
}
