/*
 * Hook implementation whose methods change nothing and report fixed defaults.
 */
using System.Net;

namespace DalveRo.SP.Connector.Model
{
    /// <summary>Does nothing.</summary>
    internal sealed class DummyAdapterHook : IAdapterHooks
    {
        public void postLogin(ICredentials credentials, string userName, string domainName, string serverUrl)
        {
        }

        public void postCheckin(string documentId, byte[] documentByteArray, string comment,
            bool commitAsMajorVersion)
        {
        }

        public void preCheckin(string documentId, byte[] documentByteArray, out string comment,
            out bool commitAsMajorVersion)
        {
            // Outputs an empty comment and asks for a major version; the out parameters must be
            // assigned before the method returns.
            comment = string.Empty;
            commitAsMajorVersion = true;
        }

        public void translateResourceId(string originalResourceId, out string translatedResourceId)
        {
            // Returns the id unchanged, so a patched link equals the converted link value.
            translatedResourceId = originalResourceId;
        }
    }
}
