/*
 * Defines storage for web URLs, with bulk add, lookup, a presence test and single delete.
 */
using System.Collections.Generic;

namespace DalveRo.SP.Data.Cache
{
    internal interface ICacheMetaStorage
    {
        IEnumerable<string> WebUrls { get; }

        void AddWebUrls(IEnumerable<string> webUrls);

        string FindWebUrl(string url);

        void DeleteWebUrl(string url);

        bool HasWebUrl(string url); 
    }
}
