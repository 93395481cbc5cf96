namespace DalveRo.MD {

    /// <summary>
    /// Represents a pre-defined zoom ratio.
    /// </summary>
    public enum ZoomRatio
    {
        /// <summary>
        /// Declaration order is ascending zoom, so MIN and MAX bound the range for stepping through
        /// ratios.
        /// </summary>
        Z50,
        Z75,
        Z100,
        Z125,
        Z150,
        Z175,
        Z200,
        Z250,
        Z300,
        Z400,
        MIN = Z50,
        MAX = Z400,
    }
}
