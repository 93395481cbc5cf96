/*
 * View data for one node; Accept sends it to the visitor's IXNodeViewData overload.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Data.Model
{
    internal class SpViewData : SpViewDataBase, IXNodeViewData
    {
        public SpViewData(IXId xid, IXData data) : base(xid, data) { }

        public void Accept(IXViewDataVisitor visitor)
        {
            // The cast fixes which Visit overload the compiler picks.
            visitor.Visit((IXNodeViewData)this);
        }
    }
}
