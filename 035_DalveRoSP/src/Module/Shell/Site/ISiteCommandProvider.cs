using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Module.Shell.Site
{
    /// <summary>
    /// The commands of the site tree in the navigation pane.
    /// </summary>
    internal interface ISiteCommandProvider : ICommandProvider
    {
    }
}
