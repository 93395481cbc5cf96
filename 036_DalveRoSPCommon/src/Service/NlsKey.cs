/*
 * Declares NlsKey, a flat list of named keys for the application's text entries. The keys are
 * grouped by prefix such as LoginView_, DashboardView_, Command_, Selector_ and Logic_, followed
 * by unprefixed keys, a long block in sorted order and a final Error member. No member sets an
 * explicit value, so each member's number is its position counted from zero. That makes the order
 * of declaration part of the meaning wherever a numeric value is kept or passed on. The enum holds
 * identifiers only; the texts themselves are not here.
 */
namespace DalveRo.SP.Common.Service
{
    /// <summary>
    /// NlsKey is an enumeration that holds all the NLS keys needed by the application.
    /// </summary>
    public enum NlsKey
    {
        /// <summary>
        /// None is declared first and so equals 0, which is also default(NlsKey): an NlsKey field
        /// or array element that is never assigned reads as None rather than as any real key.
        /// </summary>
        None,

        /// <summary>
        /// Numbering carries on from None with no gaps, and blank lines do not count, so
        /// LoginView_uxUseWindowsCredentials is 1 and LoginView_uxLogin is 4.
        /// </summary>
        LoginView_uxUseWindowsCredentials,
        LoginView_uxUseFormAuthentication,
        LoginView_uxLoginMessage,
        LoginView_uxLogin,

        /// <summary>
        /// DashboardView_uxNodeListLoadingMessage is 5 and DashboardView_uxNoSelectedContainer is
        /// 6; inserting any member above them would turn these into 6 and 7.
        /// </summary>
        DashboardView_uxNodeListLoadingMessage,
        DashboardView_uxNoSelectedContainer,

        /// <summary>
        /// Command_ keys begin at 7 with Command_CancelRunningTask and run without gaps to
        /// Command_DeleteRecycledItems at 70. Because every value is implicit, adding a member
        /// inside this run renumbers all members after it, while adding one at the very end of the
        /// enum leaves existing numbers unchanged.
        /// </summary>
        Command_CancelRunningTask,
        Command_RefreshNode,
        Command_Logout,

        /// <summary>
        /// Command_CheckoutDocument through Command_VersionHistory hold 10 to 13.
        /// </summary>
        Command_CheckoutDocument,
        Command_CheckinDocument,
        Command_CancelCheckoutDocument,
        Command_VersionHistory,

        Command_PublishDocument,
        Command_UnpublishDocument,

        Command_EditDocument,
        Command_ViewDocument,
        Command_CreateDocument,
        Command_RenameDocument,
        Command_DeleteDocument,

        Command_CreateFolder,
        Command_RenameFolder,
        Command_DeleteFolder,

        Command_RenameNode,
        Command_ShowNodeProperties,
        Command_EditNodeProperties,

        Command_Import,
        Command_Export,

        /// <summary>
        /// Command_NavigateTo is 29, and the four Command_BackTo keys follow as 30 to 33.
        /// </summary>
        Command_NavigateTo,
        Command_BackToParentContainer,
        Command_BackToSubRootContainer,
        Command_BackToListContainer,
        Command_BackToRootContainer,

        /// <summary>
        /// Six keys here, Command_Collapse at 34 through Command_CollapseAllChildContainers at 39.
        /// </summary>
        Command_Collapse,
        Command_CollapseParentContainer,
        Command_CollapseAllSubRootContainers,
        Command_CollapseAllListContainers,
        Command_CollapseAllRootContainers,
        Command_CollapseAllChildContainers,

        Command_OpenContainingFolder,
        Command_DeleteEditCache,
        Command_DeleteViewCache,

        Command_PinItem,
        Command_UnpinItem,

        /// <summary>
        /// The eight keys from Command_CreateSearch at 45 to Command_ManageSearchPlans at 52.
        /// </summary>
        Command_CreateSearch,
        Command_ShowSearchPlans,
        Command_ExecuteSearch,
        Command_UnloadSearchResult,
        Command_DeleteSearchResult,
        Command_UnloadAllSearchResults,
        Command_DeleteAllSearchResults,
        Command_ManageSearchPlans,

        Command_Redo,
        Command_Undo,

        Command_ShowAll,
        Command_ShowAllFiles,

        /// <summary>
        /// Eleven members here take 57 (Command_Cut) through 67 (Command_MoveHereAs).
        /// </summary>
        Command_Cut,
        Command_Copy,
        Command_CopyAll,
        Command_CopyLocation,
        Command_Paste,
        Command_AddToClipboardCopy,
        Command_AddToClipboardCopyMove,
        Command_CopyHere,
        Command_CopyHereAs,
        Command_MoveHere,
        Command_MoveHereAs,

        Command_ShowRecycleBin,
        Command_RestoreRecycledItems,
        Command_DeleteRecycledItems,

        /// <summary>
        /// The 32 Selector_ keys occupy 71 to 102: Selector_IsEmpty is 71, Selector_WithinToday is
        /// 88 and Selector_By is 102.
        /// </summary>
        Selector_IsEmpty,
        Selector_IsNotEmpty,
        Selector_Contains,
        Selector_BeginsWith,
        Selector_EndsWith,
        Selector_Equals,
        Selector_WildCard,
        Selector_DoesNotContain,
        Selector_DoesNotEqual,
        Selector_DoesNotBeginWith,
        Selector_DoesNotEndWith,
        Selector_IsGreaterThan,
        Selector_IsGreaterThanOrEqualTo,
        Selector_IsLessThan,
        Selector_IsLessThanOrEqualTo,
        Selector_IsNumberEqual,
        Selector_IsNumberNotEqual,
        Selector_WithinToday,
        Selector_WithinYesterday,
        Selector_Within7Days,
        Selector_Within30Days,
        Selector_WithinLastWeek,
        Selector_WithinLastMonth,
        Selector_Before,
        Selector_After,
        Selector_IsDateTimeEqual,
        Selector_IsDateTimeNotEqual,
        Selector_ByMe,
        Selector_ByOthers,
        Selector_ByNobody,
        Selector_ByAnybody,
        Selector_By,

        /// <summary>
        /// Logic_None is 103 and is not the same member as None, which is 0; a comparison against
        /// one never matches the other, and default(NlsKey) gives None.
        /// </summary>
        Logic_None,
        Logic_Not,
        Logic_And,
        Logic_Or,

        OptionsTitle,
        Others,

        CommentsTitle,
        
        Issue,
        Issues,

        File,

        Description,
        Browse,
        Rename,
        Save,
        Clone,
        Delete,
        Revert,

        WorkInProgress,

        StartRefreshNode,

        /// <summary>
        /// After the prefixed groups, related keys sit in small clusters, for example
        /// StartCheckout, StartCheckoutDocument, CheckoutDocument and CheckoutTitle, each still
        /// numbered one above the member before it.
        /// </summary>
        StartCheckout,
        StartCheckoutDocument,
        CheckoutDocument,
        CheckoutTitle,

        CheckinOptionActions,
        RetainLockAction,
        CheckinFromFileAction,
        StartCheckin,
        CheckinTitle,

        VersionSelectionTitle,
        MinorVersionDescription,
        MajorVersionDescription,
        SameVersionDescription,
        StartCheckinDocument,
        CheckinDocument,

        StartCancelCheckout,
        CancelCheckoutConfirmation,
        StartCancelCheckoutDocument,
        CancelCheckoutDocument,
        CancelCheckoutTitle,

        StartPublish,
        PublishTitle,
        PublishDocument,

        StartUnpublish,
        UnpublishConfirmation,
        UnpublishDocument,

        StartMoveDocument,
        MoveDocument,
        StartCopyDocument,
        CopyDocument,

        StartDeleteDocuments,
        DeleteDocumentConfirmation,
        DeleteDocument,

        DeleteFolderConfirmation,
        StartDeleteFolder,
        DeleteFolder,

        RemoveDocuments,
        RemoveFolder,

        StartCheckoutContent,
        StartFetchContent,
        FetchContent,
        StartFetchDocument,
        StartSaveDocument,
        FetchTitle,
        StartUploadDocument,
        UploadDocument,

        DuplicateFolderNameWarning,
        StartCreateFolder,
        CreateFolder,
        StartRenameFolder,
        RenameFolder,

        DuplicateDocumentNameWarning,
        StartCreateDocument,
        CreateDocument,
        StartRenameDocument,
        RenameDocument,

        FetchInfo,

        Import,
        Export,

        StartImport,
        StartExport,
        EnsureSubFolder,

        ImportingFile,

        FetchingProperties,
        UpdatingProperties,

        DocumentPropertiesTitle,
        
        ShowAllProperties,
        ShowPropertiesSummary,
        PropertiesTitle,

        LinkAttrsToUpdateHint,

        FetchingRecycleBin,

        RecycleBinTitle,

        RestoringRecycledItems,
        DeletingRecycledItems,

        RecycleBinItemRestored,
        RecycleBinItemDeleted,

        /// <summary>
        /// ButtonTextAccept and the other upper-case ButtonText keys are different members from the
        /// lower-case buttonText keys near the end; C# identifiers are case-sensitive, so the two
        /// spellings carry different values.
        /// </summary>
        ButtonTextAccept,
        ButtonTextCancel,
        ButtonTextClose,
        ButtonTextYes,
        ButtonTextNo,

        ButtonTextTemplate,
        ButtonTextCache,
        ButtonTextConfig,
        ButtonTextLog,

        ButtonTextSave,
        ButtonTextDontSave,
        ButtonTextEdit,
        ButtonTextRevert,

        ButtonTextCancelOperation,
        ButtonTextCancelling,

        /// <summary>
        /// DlgTitle keys and the later DialogTitleChooser keys are separate members even where
        /// their endings match, as with DlgTitleOpen and DialogTitleChooserOpen, and each has its
        /// own value.
        /// </summary>
        DlgTitleSelectFile,
        DlgTitleOpen,
        DlgTitleCreate,
        DlgTitleElementWithContentReference,
        DlgTitleContentReference,
        DlgTitleCrossReference,
        DlgTitleFileReference,
        DlgTitleRelatedLinkToTopic,
        DlgTitleRelatedLinkToFile,
        DlgTitleImageReference,
        DlgTitleObjectReference,
        DlgTitleFigureWithTitle,
        DlgTitleTopicReference,
        DlgTitleMapReference,
        DlgTitleGlossaryReference,

        DlgTitleConfigSelector,
        DlgTitleConfigTemplate,
        DlgTitleConfigCache,
        DlgTitleConfigCacheEdit,
        DlgTitleConfigCacheView,
        DlgTitleConfigCacheMeta,
        DlgTitleConfigSetting,
        DlgTitleConfigLog,

        DlgTitleRenameItem,
        DlgTitleFolderName,
        DlgTitleFileName,
        DlgTitleError,

        DlgTitleStartNewSearch,
        DlgTitleSearchPlanManager,

        /// <summary>
        /// Col keys are distinct from the MENU_CACHE_UPDATE_COL_ and tableColumn keys further down,
        /// even where their endings overlap, as with ColFileName and
        /// MENU_CACHE_UPDATE_COL_FILENAME.
        /// </summary>
        ColPinned,
        ColName,
        ColVersion,
        ColFileName,
        ColServerUrl,
        ColPath,
        ColType,
        ColDeleted,
        ColDeletedBy,
        ColCreated,
        ColCreatedBy,
        ColSize,
        ColFrom,

        MsgLoading,

        MsgAskForSaveTemplateConfig,
        MsgAskForResetTemplateConfig,

        MsgConfirmCacheItemsDeletion,
        MsgConfirmCachePurge,

        MsgRenameItem,

        MsgAskForSaveModifiedSearchPlan,
        MsgAskForOpenDocumentWithMetaLock,
        MsgAskForOpenDocumentWithNoLock,
        MsgAskForFolderName,
        MsgRetainLock,
        MsgCheckInFromFile,
        MsgFileName,

        MsgAskForRestoreRecycledItem,
        MsgAskForRestoreRecycledItems,
        MsgAskForDeleteRecycledItem,
        MsgAskForDeleteRecycledItems,

        WarnUnsavedContent,
        WarnCannotFindEditContent,
        WarnCannotFindSearchPlan,
        WarnCannotConnectSiteLocation,
        WarnCannotRenameDocumentWithMetaLock,
        WarnCannotDeleteFolder,

        /// <summary>
        /// ErrorCheckoutModifiedOnServer and the other Error-prefixed names are separate members
        /// from the final Error and hold lower values inside this earlier run.
        /// </summary>
        ErrorCheckoutModifiedOnServer,
        ErrorInvalidNewFileName,
        ErrorCannotRenameFolder,
        ErrorCannotRenameDocument,

        AllTemplates,
        RecentTemplates,

        SearchTextHint,

        EditCacheName,
        ViewCacheName,

        EnableDebug,
        DisableDebug,

        NewSearch,
        SearchPlans,

        NewSearchName,
        SaveSearchPlan,
        SaveAllSearchPlans,
        RevertSearchPlan,
        RevertAllSearchPlans,

        SearchResults,
        SearchHistory,

        /// <summary>
        /// FindResults1 to FindResults4 are four consecutive members; the trailing digit belongs to
        /// the name only and has no link to the numeric value.
        /// </summary>
        FindResults1,
        FindResults2,
        FindResults3,
        FindResults4,
        FindResultHint,

        /// <summary>
        /// Texts the views, view models and services name that had no key here.
        /// </summary>
        AdhocSearch,
        ArchiveCheckout_DownloadingMessageTemplate,
        CacheCmdTitle,
        Cancel,
        CancelCheckOutDone,
        CancelCheckoutViewLabel,
        CandidateLockedResource,
        CheckInDone,
        CheckOutDone,
        Checkin,
        CheckinDialogTitle,
        CheckinViewLabel,
        Checkin_CompletedAndCreatingCacheMessage,
        Checkin_UploadingMessageTemplate,
        Checkout,
        CheckoutDialogTitle,
        Checkout_DownloadingMessageTemplate,
        CmdCloneSearch,
        CmdDeleteSearch,
        CmdRenameSearch,
        CmdRevertAction,
        CmdRevertAllAction,
        CmdRevertSearch,
        CmdSaveAction,
        CmdSaveAllAction,
        CmdSaveSearch,
        CollapseAllName,
        CollapseAndSelect,
        CollapseLinksName,
        CollectingItems,
        CompareContent,
        CompareFolder,
        CompareNoComment,
        CompareNode,
        CompareOrder,
        CompareProperty,
        CompareRule,
        ConfirmDeleteCacheItems,
        ConfirmPurgeCache,
        ConfirmationCreateDocumentSameName,
        ConfirmationCreateFolderSameName,
        ConfirmationDeleteFolder,
        ConfirmationDeleteFolderToolTip,
        ControlCanCancelOperation,
        ControlCancellationInProgress,
        CopyDone,
        CreatingFolderItem,
        Cutoff,
        DashboardListLoading,
        DashboardListLoading2,
        DefaultCheckout_DownloadingMessageTemplate,
        DeleteFolders,
        DeleteVersionViewLabel,
        DialogCacheEditMode,
        DialogCacheMetaMode,
        DialogCacheViewMode,
        DialogTitleChooserContentReference,
        DialogTitleChooserCreate,
        DialogTitleChooserCrossReference,
        DialogTitleChooserDefault,
        DialogTitleChooserFigure,
        DialogTitleChooserFileReference,
        DialogTitleChooserGlossaryReference,
        DialogTitleChooserImageReference,
        DialogTitleChooserLinkWithContentReference,
        DialogTitleChooserMapReference,
        DialogTitleChooserObjectReference,
        DialogTitleChooserOpen,
        DialogTitleChooserRelatedLinkToFile,
        DialogTitleChooserRelatedLinkToTopic,
        DialogTitleChooserTopicReference,
        DocumentCreated,
        DocumentHasUnsavedChanges,
        DoneCreateFolder,
        DoneRenameFolder,
        ExpandAllName,
        ExpandLinksName,
        ExpandWithChildren,
        ExportViewLabel,
        FetchDialogTitle,
        FileNameInUse,
        FinalConfirmation_CheckinAttachmentTitle,
        FolderContainsCachedFiles,
        FolderNameInUse,
        FormAuth,
        ImportViewLabel,
        InlineMessageWaitForCancelCheckout,
        InlineMessageWaitForCheckin,
        InlineMessageWaitForClipboard,
        InlineMessageWaitForDelete,
        InlineMessageWaitForDeleteFolder,
        InlineMessageWaitForDeleteVersion,
        InlineMessageWaitForExport,
        InlineMessageWaitForExportContentRoot,
        InlineMessageWaitForExportDocument,
        InlineMessageWaitForImport,
        InlineMessageWaitForNew,
        InlineMessageWaitForOpen,
        InlineMessageWaitForPaste,
        InlineMessageWaitForPublish,
        InputBoxTitleNodeName,
        InputMsgFolderName,
        InputTitleFolderName,
        ItemDeleted,
        ItemRestored,
        LabelCreateFolder,
        LaunchDtdEditor,
        LaunchExplorer,
        LaunchWebDAV,
        LaunchWebSite,
        LoadingContent,
        LogCmdLoggingDisabled,
        LogCmdLoggingEnabled,
        LogCmdTitle,
        /// <summary>
        /// The MENU_CACHE_UPDATE_COL_ keys sit before ManageSearchPlansTitle, and SEARCH_HISTORY
        /// sits before SavingContent, because in this order the capital E sorts ahead of a
        /// lower-case a.
        /// </summary>
        MENU_CACHE_UPDATE_COL_ABSPATH,
        MENU_CACHE_UPDATE_COL_FILENAME,
        MENU_CACHE_UPDATE_COL_NAME,
        MENU_CACHE_UPDATE_COL_PINNED_HEADER,
        MENU_CACHE_UPDATE_COL_VERSION,
        ManageSearchPlansTitle,
        ManageSearches,
        MapNetworkFolders,
        MapNetworkFoldersForView,
        MessageCancelCheckoutSucceeded,
        MessageCheckinSucceeded,
        MetaData,
        MetaDataViewLabel,
        MoveDone,
        MsgConfigFailure,
        MsgCreateNewDocument,
        MsgInputFolderName,
        MsgInputNameForRename,
        MsgRemoteLockWarning,
        NavigateRelatedInlineName,
        NavigateRelatedName,
        NavigateToBrowseName,
        NavigateToInlineName,
        NewDocApi_Error_Invalid_File_Name_Characters,
        NewFolder,
        No,
        NotFoundIntro,
        OpenFolderForChildren,
        OpenItem,
        PageViewCache,
        ProgressCancellingCheckout,
        ProgressCheckingInDocument,
        ProgressCreatingDocument,
        ProgressCreatingFolder,
        ProgressRenamingFolder,
        PropertiesDialogTitle,
        PublishDone,
        PublishViewLabel,
        QuickFindSearchTextHint,
        RecycleBarConfirmDelete,
        RecycleBarConfirmDeleteDetail,
        RecycleBarConfirmRestore,
        RecycleBarConfirmRestoreDetail,
        RecycleBarDeleteProcessing,
        RecycleBarItemZero,
        RecycleBarLoading,
        RecycleBarRestoreProcessing,
        RecycleBinViewLabel,
        RemoteLockedWhenSave,
        RemoveDone,
        RemoveFolderDone,
        RemoveFolderWarningLabel,
        RemoveWarningLabel,
        RenameDocumentProgressProgressMessage,
        RenameDone,
        RenameDuplicateDocumentNameWarning,
        RenameVersionCommentDuplicateDocumentNameWarning,
        RenameVersionCommentProgressProgressMessage,
        RenameVersionProgressProgressMessage,
        RevealInFileExplorer,
        RevertDialogTitle,
        SEARCH_HISTORY,
        SavingContent,
        SearchResult_Hint_Mix_Close_Results,
        Search_NewSearch,
        Search_NewSearchPlan,
        Search_SavedSearches,
        SelectorTitle,
        ServerCopyErrorOut,
        SessionViewLoginMessage,
        SettingCmdTitle,
        ShowAll,
        ShowFolder,
        SortAscending,
        SortByName,
        SortByType,
        SortDescending,
        SpinUpName,
        TemplateCmdTitle,
        TemplateConfig,
        TemplateSelectorRecentTemplates,
        TitleError,
        ToFirstFolder,
        ToLastFolder,
        ToNextEdited,
        ToNextFolder,
        ToNextItem,
        ToNextNode,
        ToParentFolder,
        ToPreviousEdited,
        ToPreviousFolder,
        ToPreviousItem,
        ToPreviousNode,
        ToolboxModifiedToReload,
        ToolboxModifiedToSave,
        /// <summary>
        /// Undefined and Unknown are ordinary keys with their own nonzero values; an NlsKey that
        /// was never assigned holds None, not either of these.
        /// </summary>
        Undefined,
        Unknown,
        UnpublishDone,
        UnsavedSearchModifications,
        UpdateMeta_UpdatingMessageTemplate,
        UpdateView,
        Upload,
        UploadData,
        UploadForAssetLike,
        ViewVersions,
        WcmAuth,
        Yes,
        /// <summary>
        /// The lower-case-initial keys close the sorted block. Several differ from earlier members
        /// only by the case of the first letter, so any lookup of names that ignores case cannot
        /// tell, for example, buttonTextCancel from ButtonTextCancel.
        /// </summary>
        buttonTextAccept,
        buttonTextBrowse,
        buttonTextCancel,
        buttonTextClose,
        buttonTextEdit,
        buttonTextRevert,
        buttonTextSave,
        buttonTextVersionSelectionTitle,
        checkinAllDoclibPropertiesTooltip,
        checkinSummaryDoclibPropertiesTooltip,
        commentsHeaderText,
        optionsHeaderText,
        searchboxDefaultText,
        tableColumnCreatedBy,
        tableColumnDeletedDate,
        tableColumnParentContainerUrl,
        tableColumnTitle,
        tooltipTextMajorVersion,
        tooltipTextMinorVersion,
        tooltipTextSameVersion,

        /// <summary>
        /// Error lies outside the sorted block and is the last member, so it has the highest value.
        /// A member added after it leaves every existing number unchanged, while one added before
        /// it moves Error up by one.
        /// </summary>
        Error
    }
}
