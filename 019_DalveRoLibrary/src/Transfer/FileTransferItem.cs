/*
 * Holds one file of an import plan: where it is read from and its path below the destination.
 */
namespace DalveRo.Library.Transfer
{
    public sealed class FileTransferItem : IFileTransferItem
    {
        /// <summary>
        /// Out-of-scope items use their upper-cased source path here.
        /// </summary>
        public string Id { get; set; }

        public string FromLocation { get; set; }

        public string FromContentLocation { get; set; }

        public string ToRelativeLocation { get; set; }
    }
}
