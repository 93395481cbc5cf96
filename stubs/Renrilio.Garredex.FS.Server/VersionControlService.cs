// Part of the document-server stand-in: the version control service.
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Utils;
using Renrilio.Garredex.FS.Services.Core;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class FsServices : VersionControlServicePort
    {
        getCurrentResponse VersionControlServicePort.getCurrent(getCurrentRequest request)
        {
            return Call(user => new getCurrentResponse(Package(request.forObjects.Identities.Select(identity =>
            {
                var o = Resolve(identity, user);
                var current = repository.Versions(o.Get("i_chronicle_id")).FirstOrDefault(repository.IsCurrent) ?? o;
                return Out(current, request.options);
            }).ToList())));
        }

        /// <summary>
        /// Each data object names a checked-out version and may bring new content and attributes.
        /// </summary>
        checkinResponse VersionControlServicePort.checkin(checkinRequest request)
        {
            return Call(user =>
            {
                var profile = request.options?.Profiles.OfType<CheckinProfile>().LastOrDefault();
                var versions = request.dataPackage.DataObjects.Select(dob =>
                {
                    var content = dob.Contents.FirstOrDefault();
                    return repository.Checkin(Resolve(dob.Identity, user), user,
                        content == null ? null : ContentFactory.Instance.ToBinaryContent(content).Value, content?.Format,
                        Convert.ToValues(dob.Properties), request.versionStrategy, request.isRetainLock, request.symbolicLabels,
                        profile?.MakeCurrent ?? true);
                }).ToList();
                return new checkinResponse(Package(versions.Select(o => Out(o, request.options))));
            });
        }

        checkoutResponse VersionControlServicePort.checkout(checkoutRequest request)
        {
            return Call(user => new checkoutResponse(Package(request.objectIdentitySet.Identities
                .Select(identity => repository.Checkout(Resolve(identity, user), user)).ToList()
                .Select(o => Out(o, request.options)))));
        }

        cancelCheckoutResponse VersionControlServicePort.cancelCheckout(cancelCheckoutRequest request)
        {
            return Call(user =>
            {
                foreach (var identity in request.objectIdentitySet.Identities)
                {
                    repository.CancelCheckout(Resolve(identity, user), user);
                }
                return new cancelCheckoutResponse();
            });
        }

        deleteVersionResponse VersionControlServicePort.deleteVersion(deleteVersionRequest request)
        {
            return Call(user =>
            {
                request.objectsToDelete.Identities.ForEach(identity => repository.Delete(Resolve(identity, user), user, false, false));
                return new deleteVersionResponse();
            });
        }

        deleteAllVersionsResponse VersionControlServicePort.deleteAllVersions(deleteAllVersionsRequest request)
        {
            return Call(user =>
            {
                request.objectIdentitySet.Identities.ForEach(identity => repository.Delete(Resolve(identity, user), user, true, false));
                return new deleteAllVersionsResponse();
            });
        }

        getCheckoutInfoResponse VersionControlServicePort.getCheckoutInfo(getCheckoutInfoRequest request)
        {
            throw NotServed("getCheckoutInfo");
        }

        getVersionInfoResponse VersionControlServicePort.getVersionInfo(getVersionInfoRequest request)
        {
            throw NotServed("getVersionInfo");
        }
    }
}
