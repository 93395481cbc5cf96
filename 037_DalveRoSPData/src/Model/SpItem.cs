/*
 * Plain list item node that keeps SpNode's default fetch and visit, both of which do nothing.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpItem : SpNode
    {
        public SpItem(IXId xid, IXData data) : base(xid, data) { }
    }
}
