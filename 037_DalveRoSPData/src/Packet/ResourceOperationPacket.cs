/*
 * Groups one ResourcePacket per target locator of a resource action request; instances are built
 * only through Create.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Packet
{
    internal sealed class ResourceOperationPacket
    {
        #region Private constructors

        private ResourceOperationPacket(IEnumerable<ResourcePacket> packets)
        {
            // ToArray forces the lazy Select, so every ResourcePacket.Create call runs now, in
            // locator order, and later enumerations reuse the same packets.
            ResourcePackets = packets.ToArray();
        }

        #endregion

        #region Internal properties

        public IEnumerable<ResourcePacket> ResourcePackets { get; private set; }

        #endregion

        #region Internal methods

        public static ResourceOperationPacket Create(IExecuteResourceActionRequest request, ISpCacheProvider cacheProvider)
        {
            var packets = request.TargetLocators.Select(
                locator => ResourcePacket.Create(locator, request, cacheProvider));

            return new ResourceOperationPacket(packets);
        }

        #endregion
    }
}
