namespace DalveRo.Library.Model
{
    /// <summary>
    /// Action keys of the node commands. Keys that the SP parts also send as numbers keep those
    /// numbers: 106/107 fill the clipboard for copy and move, 108-111 paste, and the 1000s are the
    /// document, folder, content and recycle-bin actions of SpActionKey.
    /// </summary>
    public static class ActionKey
    {
        public const int None = 0;
        public const int Cancel = -1;

        // clipboard and paste
        public const int Copy = 106;
        public const int Cut = 107;
        public const int Paste = 108;
        public const int PasteAsNewFolder = 109;
        public const int MoveHere = 110;
        public const int MoveHereAsNewFolder = 111;

        // document
        public const int Checkin = 1001;
        public const int CancelCheckout = 1002;
        public const int Publish = 1004;
        public const int RenameDocument = 1006;
        public const int RenameNode = RenameDocument;
        public const int Delete = 1007;
        public const int CreateDocumentFromTemplate = 1008;
        public const int CreateNewDocument = CreateDocumentFromTemplate;
        public const int NewDocument = CreateDocumentFromTemplate;
        public const int CreateDocument = 1009;

        // versions
        public const int DeleteVersion = 1012;
        public const int RenameVersion = 1013;
        public const int RenameVersionComment = 1014;
        public const int RestoreVersion = 1015;

        // folder
        public const int CreateFolder = 1020;
        public const int CreateNewFolder = CreateFolder;
        public const int CreateSubFolder = 1021;
        public const int NewFolder = CreateSubFolder;
        public const int RenameFolder = 1022;
        public const int RenameSubfolder = RenameFolder;
        public const int DeleteFolder = 1023;

        // node
        public const int Refresh = 1040;
        public const int FolderProperties = 1041;
        public const int Properties = 1042;

        // content
        public const int OpenDocument = 15;
        public const int OpenForEdit = 1060;
        public const int OpenForView = 1061;
        public const int Import = 1063;
        public const int ExportIntoDocLib = Import;
        public const int ExportFromFolder = 1064;
        public const int ExportFromDocLib = ExportFromFolder;
        public const int ExportFromDocument = 1065;
        public const int ExportFromContentRoot = 1066;
        public const int ExportMetaDataFromDocument = 1067;
        public const int ImportMetaDataIntoDocument = 1068;

        public const int ShowRecycleBin = 1100;

        /// <summary>
        /// The four paste keys, into the container or as a new folder there.
        /// </summary>
        public static bool IsCopyMoveAction(int actionKey)
        {
            return actionKey >= Paste && actionKey <= MoveHereAsNewFolder;
        }

        /// <summary>
        /// Pasted nodes are new under their target container, moved ones too although they keep
        /// their ids, so all of them are reported as added.
        /// </summary>
        public static bool IsCreationAction(int actionKey)
        {
            return IsCopyMoveAction(actionKey);
        }

        /// <summary>
        /// Actions whose result belongs under one target container (creating, pasting, importing):
        /// when that container is not in the tree, nothing else is updated.
        /// </summary>
        public static bool IsRootSpecificAction(int actionKey)
        {
            switch (actionKey)
            {
                case CreateDocumentFromTemplate:
                case CreateDocument:
                case CreateFolder:
                case CreateSubFolder:
                case Import:
                    return true;
                default:
                    return IsCopyMoveAction(actionKey);
            }
        }
    }
}
