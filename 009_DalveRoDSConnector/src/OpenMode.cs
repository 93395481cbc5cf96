namespace  DalveRo.DS.Connector {
    /// <summary>
    /// View is the zero value, so a default OpenMode means view rather than edit.
    /// </summary>
    internal enum OpenMode {
        View, Edit
    }//OpenMode
}//ns
