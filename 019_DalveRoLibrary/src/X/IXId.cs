using DalveRo.Library.Log;

namespace DalveRo.Library.X
{
    /// <summary>
    /// Identity of a node; what Key holds depends on the node kind, so pick the MatchBy method that
    /// fits that kind.
    /// </summary>
    public interface IXId
    {
        // For Item, Key is ID=value; For Document, Key is FileName; For folder, Key is Name
        string Key { get; }

        // For item, it's title; for document and container, it's full path
        string Name { get; }

        // null or string path if path element is available
        string Path { get; }

        bool MatchByHeadId(IXId xid);
        bool MatchByKey(IXId xid);
        bool MatchByKey(string key);
        bool MatchByPath(string path);
        bool MatchByData(IXId xid);

        /// <summary>
        /// A node counts as an ancestor of itself only through the OrSelf variant.
        /// </summary>
        bool IsAncestorOf(IXId xid);
        bool IsAncestorOfOrSelf(IXId xid);

        void Dump(IXLogger logger);
    }
}
