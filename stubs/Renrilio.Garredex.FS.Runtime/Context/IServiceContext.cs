// Stand-in for the Renrilio.Garredex.FS runtime's service context: the identities and default
// profiles every call of a client made with it carries to the server.
using System.Collections.Generic;
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;

namespace Renrilio.Garredex.FS.Runtime.Context
{
    public interface IServiceContext
    {
        void AddIdentity(Identity identity);

        /// <summary>
        /// Replaces all identities with the given ones.
        /// </summary>
        void SetIdentities(List<Identity> identities);

        /// <summary>
        /// Replaces a profile of the same type, or adds it.
        /// </summary>
        void SetProfile(Profile profile);

        /// <summary>
        /// What goes on the wire: a copy, so later changes to the context do not touch a call in
        /// flight.
        /// </summary>
        ServiceContext ToServiceContext();
    }
}
