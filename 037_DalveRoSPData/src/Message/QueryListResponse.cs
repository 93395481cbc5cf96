/*
 * Holds the result of a list query: the web URL and an internal node; Cancelled reflects the
 * token, which is never cancelled if left unset.
 */
using System.Threading;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Data.Message
{
    internal class QueryListResponse : ActionResponse, IQueryListResponse
    {
        public string RelativeWebUrl { get; internal set; }

        #region IQueryListResponse Members

        public bool Cancelled { get { return Token.IsCancellationRequested; } }

        internal IXNode Node { get; set; }
        internal CancellationToken Token { private get; set; }

        #endregion
    }
}
