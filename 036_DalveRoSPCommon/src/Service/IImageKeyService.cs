namespace DalveRo.SP.Common.Service
{
    /// <summary>
    /// Images by key, grouped as containers, leaves, formats, lock states, commands and options.
    /// </summary>
    public enum ImageKey
    {
        //Container
        Default,
        /// <summary>
        /// Shown while a node is still loading.
        /// </summary>
        WorkInProgress,

        Site, Web, List, Library, Folder, FolderNew, 

        //Leaf
        Document,

        //Files formats
        Image, SearchFolder, SearchResult,
        /// <summary>
        /// File-format images chosen by FindImageKeyByFormat.
        /// </summary>
        FmtXml, FmtDita, FmtDitamap, FmtHtml, FmtCss, FmtTxt, FmtPdf,
        FmtZip, FmtDoc, FmtXls, FmtPpt, 

        //Lock
        MyLock, OtherLock, MyMetaLock, LocalLock,

        //Command
        CmdCancelRunningTask,
        /// <summary>
        /// Images for commands from here on.
        /// </summary>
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
        CfgTemplate, CfgCache, CfgSettings, CfgLogs
    }

    /// <summary>
    /// Maps server text to an image key.
    /// </summary>
    public interface IImageKeyService
    {
        /// <summary>
        /// Takes the lock state as a string, not as XLockStatus.
        /// </summary>
        ImageKey FindImageKeyByLockStatus(string lockStatusString);
        ImageKey FindImageKeyByFormat(string format);
    }
}
