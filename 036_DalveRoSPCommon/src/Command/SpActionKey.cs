/*
 * Integer keys for document, folder, node, content, cache and recycle-bin actions, plus a check
 * for which keys create items. Values are grouped by area, such as 1000–1011 for document
 * operations and 1020–1023 for folders. All are below the 3000 threshold that CommandInfo.IsCustom
 * treats as custom.
 */
namespace DalveRo.SP.Common.Command
{
    public static class SpActionKey
    {
        public const int CheckoutDocument = 1000;

        public const int CheckinDocument = 1001;

        public const int CancelCheckoutDocument = 1002;

        public const int VersionHistory = 1003;

        public const int PublishDocument = 1004;

        public const int UnpublishDocument = 1005;

        public const int RenameDocument = 1006;

        public const int DeleteDocument = 1007;

        public const int CreateDocument = 1008;

        public const int UploadDocument = 1009;

        public const int CopyDocument = 1010;

        public const int MoveDocument = 1011;

        public const int EditDocument = 1060;

        public const int ViewDocument = 1061;

        public const int CreateFolder = 1020;

        public const int CreateSubFolder = 1021;

        public const int RenameFolder = 1022;

        public const int DeleteFolder = 1023;

        public const int RefreshNode = 1040;

        public const int ShowNodeProperties = 1042;

        public const int EditNodeProperties = 1043;

        public const int CheckoutContent = 1060;

        public const int FetchContent = 1061;

        public const int FetchResourceId = 1062;

        public const int Import = 1063;

        public const int ExportContainer = 1064;

        public const int ExportDocuments = 1065;

        public const int DeleteEditCacheItems = 1080;

        public const int DeleteViewCacheItems = 1081;

        public const int ShowRecycleBin = 1100;

        public const int RestoreRecycledItems = 1101;

        public const int DeleteRecycledItems = 1102;

        #region Public Methods

        public static bool IsCreationAction(int actionKey)
        {
            // True for exactly five keys: CreateDocument, UploadDocument, CreateFolder,
            // CreateSubFolder and Import. For example, 1008 returns true and 1007 (DeleteDocument)
            // returns false.
            if (actionKey == CreateDocument || actionKey == UploadDocument || actionKey == CreateFolder || actionKey == CreateSubFolder || actionKey == Import)
                return true;

            return false;
        }

        #endregion
    }
}
