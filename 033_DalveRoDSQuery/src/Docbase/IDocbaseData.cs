/*
 * Read-only connection settings for a docbase: location, broker, host, user credentials, domain,
 * chosen repository and the available repository names.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Query.Docbase
{
    public interface IDocbaseData
    {
        string Location { get; }

        string DocBroker { get; }

        string HostName { get; }

        string UserName { get; }

        string Password { get; }

        string RepoName { get; }

        string Domain { get; }

        IEnumerable<string> RepoNames { get; }
    }
}
