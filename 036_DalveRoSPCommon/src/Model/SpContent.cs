/*
 * Holds one node's fetched state: the node, its id and path, its web URL, version mode, lock
 * status and raw bytes.
 */
namespace DalveRo.SP.Common.Model
{
    using Library.X;


    // SpContent
    // - SharePoint node content
    // 
    public sealed class SpContent
    {
        // essentials
        //
        public IXNode Node       { get; set; }
        //
        public IXId   Id         { get; set; }
        public SpGuidPath Path   { get; set; }
        public string RelativeWebUrl { get; set; }

        public VersionMode VersionMode   { get; set; }
        public XLockStatus LockStatus    { get; set; }

        public byte[] Data   { get; set; }
        /// <summary>
        /// Requires both Node and Data; an empty byte array still counts as data.
        /// </summary>
        public bool IsReadyForCache { get { return (Node != null && Data != null); } }
    }
}
