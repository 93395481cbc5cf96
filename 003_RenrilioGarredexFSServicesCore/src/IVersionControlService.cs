/*
 * Declares version-control operations for implementers that are also IContextHolder; each one
 * names its objects through an ObjectIdentitySet except Checkin, which takes a DataPackage.
 */
namespace Renrilio.Garredex.FS.Services.Core
{
    using Renrilio.Garredex.FS.Runtime.Context;
    using Renrilio.Garredex.FS.DataModel.Core;
    using System.Collections.Generic;

    public interface IVersionControlService : IContextHolder
    {
        DataPackage GetCurrent(ObjectIdentitySet forObjects, OperationOptions options);
        /// <summary>
        /// Takes a VersionStrategy, whether to retain the lock, and symbolic labels together with
        /// the package.
        /// </summary>
        DataPackage Checkin(DataPackage dataPackage, VersionStrategy versionStrategy, bool isRetainLock, List<string> symbolicLabels, OperationOptions options);
        DataPackage Checkout(ObjectIdentitySet objectIdentitySet, OperationOptions options);
        void CancelCheckout(ObjectIdentitySet objectIdentitySet);
        List<CheckoutInfo> GetCheckoutInfo(ObjectIdentitySet objectIdentitySet);
        List<VersionInfo> GetVersionInfo(ObjectIdentitySet objectIdentitySet);
        void DeleteVersion(ObjectIdentitySet objectsToDelete);
        void DeleteAllVersions(ObjectIdentitySet objectIdentitySet);
    }
}
