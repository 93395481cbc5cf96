using DalveRo.DS.Resman.Docbase;

namespace DalveRo.DS.Resman.Commands
{
    /// <summary>
    /// Asks the tree to open the item (a container double-clicked in the list). Published by ObjectList, handled by ObjectTree.
    /// </summary>
    internal sealed class ZoomIn
    {
        public ObjectItem IntoItem { get; set; }
    }
}
