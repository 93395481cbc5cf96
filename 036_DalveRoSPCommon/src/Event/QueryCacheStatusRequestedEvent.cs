/*
 * Asks whether a folder at a server URL is in use. A handler answers through IsFolderInUse, which
 * stays false if no handler sets it.
 */
namespace DalveRo.SP.Common.Event
{
    public sealed class QueryCacheStatusRequestedEvent
    {
        public QueryCacheStatusRequestedEvent(string folderServerUrl)
        {
            FolderServerUrl = folderServerUrl;
        }

        #region Public Properties

        public string FolderServerUrl { get; private set; }

        public bool IsFolderInUse { get; set; }

        #endregion
    }
}
