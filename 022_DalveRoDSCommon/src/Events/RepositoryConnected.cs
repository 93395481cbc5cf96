/*
 * Carries the details of a repository connection: location, docbroker, host, user credentials,
 * repository name, domain, an auto-login flag, the available repository names and the connected
 * user.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class RepositoryConnected {
        public string Location { get; set; }

        public string Docbroker { get; set; }

        public string HostName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string RepoName { get; set; }

        public string Domain { get; set; }

        public bool AutoLogin { get; set; }

        public IEnumerable<string> RepoNames { get; set; }

        /// <summary>
        /// Joins the repository name and docbroker with an underscore, for example "repo1_broker1".
        /// A null part becomes empty text.
        /// </summary>
        public string ProfileName { get { return string.Format("{0}_{1}", this.RepoName, this.Docbroker); } }

        public ICmsUser User { get; set; }
    }
}
