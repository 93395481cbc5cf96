using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Command
{
    /// <summary>
    /// The commands offered for folders and other containers.
    /// </summary>
    internal interface IContainerCommandFactory : ICommandFactory
    {
    }
}
