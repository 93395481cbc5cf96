using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Command
{
    /// <summary>
    /// One command per saved search plan that applies to the current node.
    /// </summary>
    internal interface ISearchCommandProvider : ICommandProvider
    {
    }
}
