/*
 * Holds the result of a list-items query: the web URL, the returned nodes and the fields to
 * display, with cancellation read from a token set internally.
 */
using System.Collections.Generic;
using System.Threading;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Data.Message
{
    internal sealed class QueryListItemsResponse : ActionResponse, IQueryListItemsResponse
    {
        public string RelativeWebUrl { get; internal set; }

        public IEnumerable<IXNode> Nodes { get; internal set; }
        public IEnumerable<IFieldInfo> DisplayFields { get; internal set; }

        #region IQueryListItemsResponse Members

        /// <summary>
        /// Stays false while Token is unset, since a default token is never cancelled.
        /// </summary>
        public bool Cancelled { get { return Token.IsCancellationRequested; } }

        internal CancellationToken Token { private get; set; }

        #endregion
    }
}
