/*
 * Wraps one ListItemPacket for each node data entry of an execute-node-action request.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Packet
{
//  ----------------------------------------------------------------------------
//  DocumentOperationPacket
//  ----------------------------------------------------------------------------
	internal sealed class DocumentOperationPacket
	{
		private readonly List<ListItemPacket> fItemPackets = new List<ListItemPacket>();

		private DocumentOperationPacket(IEnumerable<ListItemPacket> packets)
		{
			fItemPackets.AddRange(packets);
		}

		public IEnumerable<ListItemPacket> ItemPackets { get { return fItemPackets; } }

//. factory methods

		public static DocumentOperationPacket Create(IExecuteNodeActionRequest request, IFetchProfileManager profileManager)
		{
			// Cast throws if any entry is not SpNodeData, and the lazy Select is run at once by
			// the constructor's AddRange.
			var itemPackets = request.NodeDataCollection.Cast<SpNodeData>()
				.Select(nodeData => ListItemPacket.Create(nodeData, request, profileManager));
			return new DocumentOperationPacket(itemPackets);
		}
	}
}
