/*
 * Base class for leaf nodes. The child-list Update does nothing, the view-data packet holds only
 * this node's data, and both searches test only this node.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Packet;

namespace DalveRo.Library.X
{
	public abstract class XNode : XNodeBase, IXNode
	{
		/// <summary>
		/// A shared, already-materialized empty array that XNodeBase's default child operations
		/// return in place of null.
		/// </summary>
		public static readonly IEnumerable<IXNode> EmptyCollection = Enumerable.Empty<IXNode>().ToArray();

		public virtual void Update (IXNode node, IEnumerable<IXNode> nodes) { }

		public abstract IXViewData CreateViewDataForSelf();

		public virtual void Refresh (IXNodeActionPackage package)
		{
		}

		public XViewDataPacket CreateViewData()
		{
			return new XViewDataPacket {
				ViewData = CreateViewDataForSelf()
			};
		}

		public virtual IXNode FindByHeadId (IXId xid)
		{
			return Id.MatchByHeadId(xid) ? this : null;
		}

		public virtual IXNode FindBy (System.Predicate<IXNode> pred)
		{
			return pred(this) ? this : null;
		}

		protected XNode (IXId xid, IXData data) : base(xid, data)
		{
		}
	}
}
