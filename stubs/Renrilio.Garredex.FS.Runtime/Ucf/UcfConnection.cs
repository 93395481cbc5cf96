// Stand-in for the Renrilio.Garredex.FS runtime's UCF connection (the client agent session that
// moves content in UCF mode). This runtime moves content inline, so a connection only names its
// activity: a fresh id, the server it belongs to, and no HTTP session or cookies.
using System;
using System.Collections.Generic;
using System.Net;

namespace Renrilio.Garredex.FS.Runtime.Ucf
{
    public class UcfConnection
    {
        private readonly Uri serviceUri;
        private readonly string ucfId = Guid.NewGuid().ToString("N");

        public UcfConnection(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        public string GetUcfId()
        {
            return ucfId;
        }

        public string GetJsessionId()
        {
            return null;
        }

        public string GetDeploymentId()
        {
            return serviceUri.Authority;
        }

        public ICollection<Cookie> GetCookies()
        {
            return new List<Cookie>();
        }
    }
}
