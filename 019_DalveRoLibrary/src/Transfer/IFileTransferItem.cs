namespace DalveRo.Library.Transfer
{
    /// <summary>
    /// One document to copy, holding both its repository location and its local location.
    /// </summary>
    public interface IFileTransferItem
    {
        // primary Id
        string Id { get; set; }

        // File location in Xml database
        string FromLocation { get; set; }

        // File location in locale disk
        string FromContentLocation { get; set; }

        // where to save the document to local scope
        string ToRelativeLocation { get; set; }
    }
}
