/*
 * Result of a login. It takes the connection info and the cancellation token from the request when
 * it is built. Once initialized without error, it hands the fetched webs and lists to the root web
 * as its children.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Message
{
    internal sealed class LoginResponse : ActionResponse, ILoginResponse
    {
        private readonly CancellationToken fToken;

        public LoginResponse(ILoginRequest request)
        {
            ConnectionInfo = request.ConnectionInfo;
            // The request's WorkPackage must be non-null here, and its token is captured once.
            fToken = request.WorkPackage.Token;
        }

        public IXNode RootWeb { get; set; }

        public ConnectionInfo ConnectionInfo { get; private set; }

        public IEnumerable<string> RelativeWebUrls
        {
            get
            {
                // A null Webs gives an empty sequence. Every web must be an SpContainer, or the
                // cast throws during enumeration.
                return Webs != null ? Webs.Cast<SpContainer>().Select(n => n.Id.Path) : new string[0];
            }
        }

        public bool Cancelled
        {
            get { return fToken.IsCancellationRequested; }
        }

        public IEnumerable<IXNode> Webs { get; set; }

        public IEnumerable<IXNode> Lists { get; set; }

        protected override void _InitializeCore()
        {
            if (!HasError)
            {
                // On success, Webs and Lists must both be set, since Concat rejects a null source.
                // The root web receives itself and then webs followed by lists.
                RootWeb.Update(RootWeb, Webs.Concat(Lists));
            }
        }
    }
}
