namespace DalveRo.MD {

    /// <summary>
    /// Represents a preview view.
    /// </summary>
    internal interface IPreview
    {
        /// <summary>
        /// Saves the given data.
        /// </summary>
        /// <param name="data"></param>
        void Save(object data);
    }
}
