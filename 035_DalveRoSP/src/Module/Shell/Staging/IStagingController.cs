using DalveRo.SP.Module.Shell.Base;

namespace DalveRo.SP.Module.Shell.Staging
{
    /// <summary>
    /// The staging space of the shell (registered; nothing shows it yet).
    /// </summary>
    internal interface IStagingController : IShellFeatureController
    {
    }
}
