/*
 * Carries the result of a container fetch back to the node that asked for it, and also serves as
 * an item response. Children yields the first collection followed by the second. RelativeWebUrls
 * casts the first collection to SpContainer and yields each node's path, so that collection must
 * hold only containers. Cancelled reflects the token set internally.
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
    internal sealed class FetchContainerResponse : ActionResponse, IFetchContainerResponse, IFetchItemResponse
    {
        public FetchContainerResponse()
        {
            // Both collections start empty, so Children and RelativeWebUrls yield nothing when a
            // caller never assigns them.
            FirstCollection = new List<IXNode>();
            SecondCollection = new List<IXNode>();
        }

        public bool Cancelled
        {
            get { return Token.IsCancellationRequested; }
        }

        public IXId ListId { get; set; }

        public IXId Id { get; set; }

        public IXNode Self { get; set; }

        public IEnumerable<string> RelativeWebUrls
        {
            // Cast throws InvalidCastException as soon as enumeration reaches an element that is
            // not an SpContainer.
            get { return FirstCollection.Cast<SpContainer>().Select(n => n.Id.Path); }
        }

        public IEnumerable<IXNode> Children
        {
            // Concat is lazy, so it reflects whichever collections are assigned when a caller
            // enumerates the result.
            get { return FirstCollection.Concat(SecondCollection); }
        }

        public bool SelfRemoved { get; set; }

        public string ProfileName { get; set; }

        public object Source { get; set; }

        public TaskKey TaskKey { get; set; }

        /// <summary>
        /// Callers outside this class can only set the token. If it is never set, the default token
        /// never reports cancellation, so Cancelled stays false.
        /// </summary>
        internal CancellationToken Token { private get; set; }

        internal IEnumerable<IXNode> FirstCollection { get; set; }

        internal IEnumerable<IXNode> SecondCollection { get; set; }
    }
}
