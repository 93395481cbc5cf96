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
        Failed,

        // Names the SP parts use for the same results: a done action, and one that was skipped
        // because its data was already there.
        Success = Completed,
        Succeeded = Completed,
        Ok = Completed,
        TargetItem = Completed,
        Skip = Skipped,
        Ignore = Skipped,
        Ignored = Skipped,
        Agitated = Skipped,
        ChildItem = Skipped
    }
}
