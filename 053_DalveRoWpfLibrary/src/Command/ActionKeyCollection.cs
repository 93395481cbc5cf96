namespace DalveRo.Wpf.Library.Command
{
    /// <summary>
    /// Action keys of the node commands. The node view models use the same numbers, some of them
    /// written out.
    /// </summary>
    public static class ActionKeyCollection
    {
        public const int RefreshView = 13;
        public const int NavigateTo = 30;
        public const int Collapse = 35;
        public const int ToFirst = 36;
        public const int ToLast = 37;
        public const int ExpandWithChildren = 38;
        public const int ViewVersions = 50;
        public const int ShowProgressList = 51;
        public const int SortByName = 52;
        public const int SortByType = 53;
        public const int SortAscending = 54;
        public const int SortDescending = 55;
        public const int UploadForAssetLike = 56;
        public const int LaunchDtdManager = 57;
        public const int LaunchExplorer = 58;
        public const int LaunchWebDAV = 59;
        public const int LaunchWebSite = 60;
        public const int Cutoff = 61;
        public const int SearchAll = 70;
        public const int SearchInFolder = 73;
        public const int CompareNoComment = 90;
        public const int CompareProperty = 91;
        public const int CompareOrder = 92;
        public const int CompareRule = 93;
        public const int CompareFolder = 94;
        public const int New = 1021;
        public const int Delete = 1023;
        public const int ViewProperties = 1042;
        public const int Upload = 1063;
    }

    /// <summary>
    /// The cache commands, by the keys the cache view handles: check in, undo the checkout, and
    /// reveal the cache folder.
    /// </summary>
    public enum WellKnownActions
    {
        Reveal = 41,
        Checkin = 1001,
        Checkout = 1002,
        OpenItem = 2000,
        OpenFolderForChildren,
        MapNetworkFolder,
        MapNetworkFolderForView
    }

    /// <summary>
    /// The navigation commands, as sub-commands of NavigateTo and Collapse; a node offers them
    /// among its candidate actions. Each group is a range: keep its members together.
    /// </summary>
    public enum NavigationCommandKey
    {
        NavTo = 31,
        NavToInline,
        NavRel,
        NavRelInline,
        CollapseAll = 39,
        ExpandAll,
        CollapseLinks,
        ExpandLinks,
        SpinUp
    }
}
