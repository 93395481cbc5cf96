using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Module.Shell.Search
{
    /// <summary>
    /// The commands of the search results in the navigation pane.
    /// </summary>
    internal interface ISearchResultCommandProvider : ICommandProvider
    {
    }
}
