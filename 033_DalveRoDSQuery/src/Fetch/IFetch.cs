/*
 * Processes a batch of fetch packages tagged with a trigger string.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Query.Fetch
{
    public interface IFetch
    {
        void Process(string trigger, IEnumerable<FetchPackage> pkgs);
    }   
}
