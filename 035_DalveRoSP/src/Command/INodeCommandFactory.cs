using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Command
{
    /// <summary>
    /// The commands offered for documents and other single nodes.
    /// </summary>
    internal interface INodeCommandFactory : ICommandFactory
    {
    }
}
