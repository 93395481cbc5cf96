namespace DalveRo.MD
{
    /// <summary>
    /// Enum Alignment
    /// </summary>
    public enum Alignment
    {
        /// <summary>
        /// Default is zero, so an unset value means no explicit alignment.
        /// </summary>
        Default = 0,
        Left,
        Middle,
        Right
    }
}
