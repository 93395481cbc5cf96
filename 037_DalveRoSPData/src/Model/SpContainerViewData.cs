/*
 * View data for a container node. Accept calls the visitor's Visit overload chosen for
 * SpContainerViewData.
 */
namespace DalveRo.SP.Data.Model {
  using DalveRo.Library.X;

	internal sealed class SpContainerViewData : SpViewDataBase, IXContainerViewData {
		public SpContainerViewData(IXId xid, IXData data) : base(xid, data) {}

    public void Accept(IXViewDataVisitor visitor) {
      visitor.Visit(this);
    }
  }//class
}//ns
