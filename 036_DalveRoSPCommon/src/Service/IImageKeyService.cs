/*
 * Names the images the views show and turns text into those names. ImageKey groups containers,
 * documents, file formats, lock marks, command icons and option pages, followed by keys that other
 * parts of the code use under their own names. IImageKeyService maps lock-status and format
 * strings to a key, and IImageService turns a key into a bitmap.
 */
namespace DalveRo.SP.Common.Service
{
    public enum ImageKey
    {
        //Container
        Default,
        /// <summary>
        /// Default is 0, and each member without an initializer is one more than the member before
        /// it, so inserting a member renumbers every member that follows.
        /// </summary>
        WorkInProgress,

        Site, Web, List, Library, Folder, FolderNew, 

        //Leaf
        Document,

        //Files formats
        Image, SearchFolder, SearchResult,
        FmtXml, FmtDita, FmtDitamap, FmtHtml, FmtCss, FmtTxt, FmtPdf,
        FmtZip, FmtDoc, FmtXls, FmtPpt, 

        //Lock
        MyLock, OtherLock, MyMetaLock, LocalLock,

        //Command
        CmdCancelRunningTask,
        CmdRefreshNode, CmdLogout,

        CmdCheckoutDocument, CmdCheckinDocument, CmdCancelCheckoutDocument,
        CmdVersionHistory, CmdPublishDocument, CmdUnpublishDocument, CmdEditDocument, CmdViewDocument,
        CmdCreateDocument, CmdDeleteDocument,

        CmdCreateFolder, CmdDeleteFolder, CmdRenameNode,
        CmdShowNodeProperties, CmdEditNodeProperties,
        CmdImport, CmdExport,
        CmdNavigateTo, CmdCollapse, CmdOpenContainingFolder,
        CmdPinItem, CmdUnpinItem,
        CmdCreateSearch, CmdShowSearchPlans, CmdExecuteSearch,

        //options
        CfgTemplate, CfgCache, CfgSettings, CfgLogs,
        // Images the views, commands and data name under their own keys.
        BlankPage,
        CacheApp,
        CheckedInNewFile,
        CheckedOut,
        Checkin,
        Checkout,
        Clock,
        Container,
        CssFile,
        Delete,
        DitaFile,
        DocFile,
        DocumentFile,
        FolderClosed,
        FolderNetworkMap,
        ImageFile,
        LibraryClosed,
        ListClosed,
        LockRestrictedFile,
        LockedByAnotherFile,
        LockedFile,
        LogApp,
        MapFile,
        NavigateBackward,
        NavigateDownward,
        NavigateFirst,
        NavigateForward,
        NavigateLast,
        NavigateLeft,
        NavigateRight,
        NavigateUpward,
        New,
        OpenedFolder,
        PdfFile,
        PptFile,
        Properties,
        Refresh,
        Reveal,
        SearchForward,
        SearchHistoryRoot,
        SearchResultRoot,
        SettingApp,
        ShowAll,
        ShowFolder,
        SortAscending,
        SortByName,
        SortByType,
        SortDescending,
        StatusCollapse,
        StatusExpand,
        TemplateApp,
        TxtFile,
        UpFolder,
        Upload,
        WebFile,
        XlsFile,
        XmlFile,
        ZipFile,
        /// <summary>
        /// No image: the image service hands out an empty one.
        /// </summary>
        Blank,
        /// <summary>
        /// None and Null share Blank's value, so all three compare equal, and ToString may return
        /// any one of these names.
        /// </summary>
        None = Blank,
        Null = Blank
    }

    public interface IImageKeyService
    {
        /// <summary>
        /// The lock status arrives as text, not as an XLockStatus value, and the format arrives as
        /// a plain string.
        /// </summary>
        ImageKey FindImageKeyByLockStatus(string lockStatusString);
        ImageKey FindImageKeyByFormat(string format);
    }
}
