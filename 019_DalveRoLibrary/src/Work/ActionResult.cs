namespace DalveRo.Library.Work
{
    /// <summary>
    /// The values are compared by their order, so new members must not be inserted between them.
    /// </summary>
    public enum ActionResult
    {
        // don't change the order
        Started,
        Completed,
        Skipped,
        Cancelled,
        Failed
    }
}
