namespace DalveRo.DS.Select
{
    /// <summary>
    /// What the action menu of one tree item depends on besides its id.
    /// </summary>
    internal sealed class ObjectItemState
    {
        public bool InsideVdm { get; set; }
        public bool IsBusy { get; set; }
    }
}
