using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Command
{
    /// <summary>
    /// The navigation commands (navigate to, collapse) the navigation command provider offers.
    /// </summary>
    internal interface INavigationCommandFactory : ICommandFactory
    {
    }
}
