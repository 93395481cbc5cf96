using DalveRo.SP.Module.Shell.Base;

namespace DalveRo.SP.Module.Shell.Session
{
    /// <summary>
    /// The session space of the shell (registered; nothing shows it yet).
    /// </summary>
    internal interface ISessionSpaceController : IShellFeatureController
    {
    }
}
