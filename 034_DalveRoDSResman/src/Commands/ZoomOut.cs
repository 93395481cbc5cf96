using DalveRo.DS.Resman.Docbase;

namespace DalveRo.DS.Resman.Commands
{
    /// <summary>
    /// Asks the tree to select the parent of the item the list shows. Published by ObjectList, handled by ObjectTree.
    /// </summary>
    internal sealed class ZoomOut
    {
        public ObjectItem FromItem { get; set; }
    }
}
