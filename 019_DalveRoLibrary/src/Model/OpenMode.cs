namespace DalveRo.Library.Model
{
    /// <summary>
    /// Whether a document is opened for reading only or for editing.
    /// </summary>
    public enum OpenMode
    {
        View,
        Edit,

        // Names the SP parts use for the same modes: the view cache is the default one.
        Read = View,
        Default = View,
        Write = Edit
    }
}
