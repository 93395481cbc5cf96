namespace DalveRo.MD {

    /// <summary>
    /// Represents the type of the list.
    /// The underline value will be stored in the list object.
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// Zero means the block is not a list.
        /// </summary>
        None = 0,
        Bulleted,
        Numbered,
        Task,
    }
}
