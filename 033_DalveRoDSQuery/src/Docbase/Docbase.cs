/*
 * Holds the connection settings for one repository as settable properties, which the constructor
 * sets to empty strings and an empty name collection so none starts out null. Match hands the
 * stored Location and the given location to the MatchIgnoreCase extension and returns its answer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Docbase
{
    internal sealed class Docbase: IDocbaseData
    {
        public Docbase()
        {
            Location = string.Empty;
            DocBroker = string.Empty;
            HostName = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            RepoName = string.Empty;
            RepoNames = new Collection<string>();
            Domain = string.Empty;
        }

        public string Location { get; set; }
        public string DocBroker { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string RepoName { get; set; }
        public string Domain { get; set; }
        public IEnumerable<string> RepoNames { get; set; }

        public bool Match(string location)
        {
            return Location.MatchIgnoreCase(location);
        }
    }
}
