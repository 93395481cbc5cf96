// Stand-in for the Renrilio.Garredex.FS runtime's ContextFactory.
using System.Collections.Generic;
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;

namespace Renrilio.Garredex.FS.Runtime.Context
{
    /// <summary>
    /// Hands out contexts that keep identities and profiles in one ServiceContext, changed and
    /// cloned only under a lock on it.
    /// </summary>
    public sealed class ContextFactory
    {
        private static readonly ContextFactory instance = new ContextFactory();

        public static ContextFactory Instance
        {
            get { return instance; }
        }

        private ContextFactory()
        {
        }

        public IServiceContext NewContext()
        {
            return new ServiceContextHolder();
        }

        private sealed class ServiceContextHolder : IServiceContext
        {
            private readonly ServiceContext data = new ServiceContext();

            public void AddIdentity(Identity identity)
            {
                lock (data) data.Identities.Add(identity);
            }

            public void SetIdentities(List<Identity> identities)
            {
                lock (data) data.Identities = new List<Identity>(identities);
            }

            public void SetProfile(Profile profile)
            {
                lock (data)
                {
                    data.Profiles.RemoveAll(p => p.GetType() == profile.GetType());
                    data.Profiles.Add(profile);
                }
            }

            public ServiceContext ToServiceContext()
            {
                lock (data) return data.Clone();
            }
        }
    }
}
