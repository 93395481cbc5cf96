namespace DalveRo.Library.X
{
    /// <summary>
    /// View data of a node that holds no children, such as a document.
    /// </summary>
    public interface IXNodeViewData : IXViewData
    {
    }

    /// <summary>
    /// View data of a node that holds children, such as a web, a list or a folder.
    /// </summary>
    public interface IXContainerViewData : IXViewData
    {
    }
}
