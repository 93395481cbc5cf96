using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Taskman.Commands
{
    /// <summary>
    /// A refresh of the current search results is requested.
    /// </summary>
    /// <seealso cref="ShellViewModel"/>
    internal sealed class RefreshResults
    { }
}
