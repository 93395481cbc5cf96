namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// What a fetch does to a node.
    /// </summary>
    public enum TaskKey
    {
        LoadChildren,
        RefreshChildren,
        RefreshSelf,

        // The data layer's names: a container fetched the first time loads its children, one
        // fetched again refreshes them, and a file fetched refreshes itself.
        Fetch = LoadChildren,
        FetchChildren = RefreshChildren,
        Refresh = RefreshChildren,
        Select = RefreshSelf
    }
}
