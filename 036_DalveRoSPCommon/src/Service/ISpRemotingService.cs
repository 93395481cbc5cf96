/*
 * Looks up the locking account or the resource id of a located resource, each as a string.
 */
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Service
{
    public interface ISpRemotingService  
    {
        string QueryLockingAccount(ISpLocator locator);
        string QueryResourceId(ISpLocator locator);
    }
}
