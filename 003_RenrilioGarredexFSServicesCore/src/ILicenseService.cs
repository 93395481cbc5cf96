using System.ServiceModel;
using Renrilio.Garredex.FS.Runtime.Context;

namespace Renrilio.Garredex.FS.Services.Core
{
  /// <summary>
  /// This is an interface for the License Service of the Content Server.
  /// </summary>
  public interface ILicenseService : IContextHolder
  {
    /// <summary>
    /// Sends all four values as given; no member here checks or trims them.
    /// </summary>
    void RequestLicense(string licenseName, string version, string userName, string domainName);
  }
}
