/*
 * Carries one node's view data and, for containers, its children's view data. BuildInSortDisabled
 * can only be switched on, never back off.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.Library.Packet
{
	public sealed class XViewDataPacket
	{
		public IXViewData ViewData { get; set; }

		public IEnumerable<IXViewData> ViewDataCollection { get; set; }

		public bool BuildInSortDisabled { get; private set; }

		public void DisableBuildInSort()
		{
			BuildInSortDisabled = true;
		}
	}
}
