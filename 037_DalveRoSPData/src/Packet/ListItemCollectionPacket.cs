/*
 * Fetch packet for a list's item collection, built only through Create from the request's node
 * data and then given its profile fetch info. Its query XML comes from the profile manager, keyed
 * by the packet Id and the profile name.
 */
namespace DalveRo.SP.Data.Packet {
	using DalveRo.Library.X;
	using DalveRo.SP.Common.Message;
	using DalveRo.SP.Common.Profile;

	internal sealed class ListItemCollectionPacket : ListItemPacketBase {
		/// <summary>
		/// Passes null as the second base argument.
		/// </summary>
		private ListItemCollectionPacket(IXNodeData data) : base(data, null) {}

		/// <summary>
		/// Looks the query up by this packet's Id and the profile name.
		/// </summary>
		protected override string _QueryXmlCore(IFetchProfileManager profileManager, string profileName) {
			return profileManager.FindQueryXml(this.Id, profileName);
		}

		public static ListItemCollectionPacket Create(IFetchListRequest request, IFetchProfileManager profileManager) {
			var packet = new ListItemCollectionPacket(request.NodeData);
			// Must run before the packet is used, because it supplies the fetch info for the
			// request's profile.
			packet.InitializeFetchInfo(profileManager, request.ProfileName);
			return packet;
		}
	}//class
}//ns
