using DalveRo.Library.X;

namespace DalveRo.SP.Common.Message
{
    /// <summary>
    /// Asks for a web with its child webs and lists.
    /// </summary>
    public interface IFetchWebRequest : IFetchRequest
    {
    }

    /// <summary>
    /// Asks for a folder with its children.
    /// </summary>
    public interface IFetchFolderRequest : IFetchListRequest
    {
    }

    /// <summary>
    /// Asks for one list item, such as a file.
    /// </summary>
    public interface IFetchItemRequest : IFetchListRequest
    {
    }

    /// <summary>
    /// Asks for a container to be fetched again, children included.
    /// </summary>
    public interface IRefreshContainerRequest : IXNodeActionPackage
    {
    }

    /// <summary>
    /// Asks for one node to be fetched again.
    /// </summary>
    public interface IRefreshNodeRequest : IXNodeActionPackage
    {
    }
}
