namespace DalveRo.Library.Model
{
    /// <summary>
    /// Whether a document is opened for reading only or for editing.
    /// </summary>
    public enum OpenMode
    {
        View,
        Edit
    }
}
