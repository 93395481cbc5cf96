using DalveRo.DS.Resman.Docbase;

namespace DalveRo.DS.Resman.Commands
{
    /// <summary>
    /// Asks the tree to fetch the item again from the repository. Published by ObjectList, handled by ObjectTree.
    /// </summary>
    internal sealed class Sync
    {
        public ObjectItem Item { get; set; }
    }
}
