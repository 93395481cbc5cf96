/*
 * Holds the result of fetching one item: its ids, the node itself, the affected web URLs and
 * whether the item was removed, plus the originating profile, source and task key.
 */
using System.Collections.Generic;
using System.Threading;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Message
{
    internal sealed class FetchItemResponse : ActionResponse, IFetchItemResponse
    {
        #region Constructors

        public FetchItemResponse()
        {
            RelativeWebUrls = new List<string>();
        }

        #endregion

        #region Exposed properties

        /// <summary>
        /// Only reads the token; an unset token is default(CancellationToken), which is never
        /// cancelled, so Cancelled stays false.
        /// </summary>
        public bool Cancelled { get { return Token.IsCancellationRequested; } }

        public IXId ListId { get; set; }
        public IXId Id { get; set; }
        public IXNode Self { get; set; }
        public IEnumerable<string> RelativeWebUrls { get; set; }

        public bool SelfRemoved { get; set; }

        public string ProfileName { get; set; }
        public object Source { get; set; }
        public TaskKey TaskKey { get; set; }
        internal CancellationToken Token { private get; set; }

        #endregion
    }
}
