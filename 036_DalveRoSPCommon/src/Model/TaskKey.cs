namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// What a fetch does to a node.
    /// </summary>
    public enum TaskKey
    {
        LoadChildren,
        RefreshChildren,
        RefreshSelf
    }
}
