using DalveRo.SP.Common.Service;
using DalveRo.SP.Module.Operation.Model;


namespace DalveRo.SP.Module.Operation.Core
{
    /// <summary>
    /// Caches download results and the latest resource ids during one operation group. Before Start
    /// or after Reset, records are dropped and lookups find nothing.
    /// </summary>
    internal sealed class OperationGroupService: IOperationGroupService
    {
        #region Datamember

        private bool fStarted;
        private readonly DownloadPool fDownloads = new DownloadPool();
        private readonly ResourceIdPool fResourceIds = new ResourceIdPool();
        #endregion


        #region IOperationGroupService Members
        /// <summary>
        /// The flag is set before the pools start, so records are accepted from here on.
        /// </summary>
        public void Start()
        {
            this.fStarted = true;
            this.fDownloads.Start();
            this.fResourceIds.Start();
        }
        /// <summary>
        /// The pools are cleared before the flag goes false. Later records are ignored until Start
        /// is called again.
        /// </summary>
        public void Reset()
        {
            this.fDownloads.Reset();
            this.fResourceIds.Reset();
            this.fStarted = false;
        }
        /// <summary>
        /// An empty string means either not started or not found.
        /// </summary>
        public string FindFetchResult(string cacheId)
        {
            if(!fStarted)
            {
                return string.Empty;
            }
            return this.fDownloads.Find(cacheId);
        }
        public void RecordFetchResult(string cacheId, string filepath)
        {
            if(this.fStarted)
            {
                this.fDownloads.Add(cacheId, filepath);
            }

        }
        /// <summary>
        /// Null means nothing is recorded (not started, or not found), so the caller asks the
        /// server; a recorded empty answer comes back as an empty string.
        /// </summary>
        public string FindLatestResourceId(string resourceId)
        {
            if(this.fStarted)
            {
                return this.fResourceIds.Find(resourceId);
            }
            return null;
        }
        public void RecordLatestResourceId(string resourceId, string latestResourceId)
        {
            if(this.fStarted)
            {
                this.fResourceIds.Add(resourceId, latestResourceId);
            }
        }
        #endregion
    }
} // namespace DalveRo.SP.Module.Operation.Core
