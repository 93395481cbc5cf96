/*
 * Adapts a node action request into a recycle bin fetch request, using the path of the first id as
 * the relative web URL.
 */
using System.Linq;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Domain.Message {
    internal sealed class FetchRecycleBinRequest : IFetchRecycleBinRequest {
        public FetchRecycleBinRequest(IExecuteNodeActionRequest request) {
            var id = request.IdCollection.FirstOrDefault();
            // A missing first id, as with an empty collection, gives an empty string rather than
            // null.
            RelativeWebUrl = id == null ? string.Empty : id.Path;
        }

        public string RelativeWebUrl { get; private set; }
    }
}
