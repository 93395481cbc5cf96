using DalveRo.SP.Module.Shell.Base;

namespace DalveRo.SP.Module.Shell.Site
{
    /// <summary>
    /// The shell feature that shows the site tree.
    /// </summary>
    internal interface ISiteController : IShellFeatureController
    {
    }
}
