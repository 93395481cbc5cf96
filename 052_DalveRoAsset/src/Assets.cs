namespace DalveRo.Asset
{
    /// <summary>
    /// Keys of the application images; each names a PNG under Images/ in this assembly.
    /// </summary>
    public static class Assets
    {
        public const string AddToClipboard = "AddToClipboard";
        public const string CheckIn = "CheckIn";
        public const string CheckOut = "CheckOut";
        public const string Clipboard = "Clipboard";
        public const string CloudFile = "CloudFile";
        public const string Collapse = "Collapse";
        public const string CopyHere = "CopyHere";
        public const string CreateDocument = "CreateDocument";
        public const string CreateFolder = "CreateFolder";
        public const string DeleteFolder = "DeleteFolder";
        public const string DocFolder = "DocFolder";
        public const string EditDocument = "EditDocument";
        public const string Export = "Export";
        public const string File = "File";
        public const string Folder = "Folder";
        public const string FolderOpened = "FolderOpened";
        public const string Import = "Import";
        public const string Loading = "Loading";
        public const string MetaLock = "MetaLock";
        public const string MoveHere = "MoveHere";
        public const string MyLock = "MyLock";
        public const string OtLock = "OtLock";
        public const string Properties = "Properties";
        public const string Publish = "Publish";
        public const string RecycleBin = "RecycleBin";
        public const string Refresh = "Refresh";
        public const string Remove = "Remove";
        public const string Rename = "Rename";
        public const string Revert = "Revert";
        public const string Search = "Search";
        public const string ViewDocument = "ViewDocument";
    }
}
