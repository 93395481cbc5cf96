/*
 * Declares callbacks for after login, before and after check-in, and resource-id translation; the
 * pre-check-in hook hands back the check-in comment and the major-version choice through out
 * parameters.
 */
using System.Net;

namespace DalveRo
{
    public interface IAdapterHooks
    {
        void postLogin(
            ICredentials credentials,
            string userName,
            string domainName,
            string sharePointUrl);

        void postCheckin(
            string documentId,
            byte[] documentByteArray,
            string comment,
            bool commitAsMajorVersion);

        void preCheckin(
            string documentId,
            byte[] documentByteArray,
            out string comment,
            out bool commitAsMajorVersion);

        void translateResourceId(
            string originalResourceId,
            out string translatedResourceId);
    }
}
