/*
 * Request carrying a list id and a folder id; the folder id is taken from the given path's
 * AnchorId at construction.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Message
{
    internal sealed class ShowSearchPlansRequest
    {
        public ShowSearchPlansRequest(IXId listId, IXIdPath xIdPath)
        {
            ListId = listId;
            FolderId = xIdPath.AnchorId;
        }

        public IXId ListId { get; private set; }

        public IXId FolderId { get; private set; }
    }
}
