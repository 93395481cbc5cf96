namespace DalveRo.MD
{
    /// <summary>
    /// Keys of the list details kept on a RangeItem.
    /// </summary>
    public static class ListData
    {
        public const string BulletType = nameof(BulletType);
        public const string IsOrdered = nameof(IsOrdered);
        public const string OrderedDelimiter = nameof(OrderedDelimiter);
        public const string IsTask = nameof(IsTask);
        public const string TaskMarkerStart = nameof(TaskMarkerStart);
        public const string Checked = nameof(Checked);
    }
}
