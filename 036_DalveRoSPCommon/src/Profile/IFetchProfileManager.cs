/*
 * Keeps fetch profiles for each list id and answers query field names and query XML from them;
 * every lookup takes an optional profile name that defaults to null.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Profile
{
    public interface IFetchProfileManager  
    {
        void AddOrUpdateProfile(IXId listId, IFetchProfile profile);
        IEnumerable<string> QueryFieldNames(IXId listId, string profileName = null);
        string FindQueryXml(IXId listId, string profileName = null);
        string FindListItemQueryXml(IXId listId, System.Guid id, string profileName = null);
        string FindListItemQueryXml(IXId listId, string name, string profileName = null);
    }
}
