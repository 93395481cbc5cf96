/*
 * Gives the site operator's node and resource actions short names, each a compile-time constant
 * equal to an SpActionKey value, so callers can route actions by these names. Search alone is a
 * literal number rather than a key.
 */
using DalveRo.SP.Common.Command;

namespace DalveRo.SP
{
    /// <summary>
    /// Names of the node and resource actions the site operator routes, on the numbers of
    /// SpActionKey; a folder upload creates the sub-folder (1021).
    /// </summary>
    public static class ActionKeys
    {
        /// <summary>
        /// Each value is copied from SpActionKey at compile time, so a change there reaches this
        /// assembly only after a rebuild.
        /// </summary>
        public const int CheckoutDoc = SpActionKey.CheckoutDocument;
        public const int CheckinDoc = SpActionKey.CheckinDocument;
        public const int CancelCheckoutDoc = SpActionKey.CancelCheckoutDocument;
        public const int PublishDoc = SpActionKey.PublishDocument;
        public const int UnpublishDoc = SpActionKey.UnpublishDocument;
        public const int RenameDoc = SpActionKey.RenameDocument;
        public const int DeleteDoc = SpActionKey.DeleteDocument;
        public const int CreateDoc = SpActionKey.CreateDocument;
        public const int UploadDoc = SpActionKey.UploadDocument;
        public const int CreateFolder = SpActionKey.CreateFolder;
        public const int UploadFolder = SpActionKey.CreateSubFolder;
        public const int RenameFolder = SpActionKey.RenameFolder;
        public const int DeleteFolder = SpActionKey.DeleteFolder;
        public const int RefreshNode = SpActionKey.RefreshNode;
        /// <summary>
        /// Several names differ from their keys, so look up the right-hand name in SpActionKey.
        /// </summary>
        public const int Properties = SpActionKey.ShowNodeProperties;
        public const int EditProperties = SpActionKey.EditNodeProperties;
        public const int CheckoutContent = SpActionKey.CheckoutContent;
        public const int FetchContent = SpActionKey.FetchContent;
        public const int FetchResourceId = SpActionKey.FetchResourceId;
        /// <summary>
        /// ImportXml and ExportXml take the keys Import and ExportContainer, while ExportDocuments
        /// has its own key.
        /// </summary>
        public const int ImportXml = SpActionKey.Import;
        public const int ExportXml = SpActionKey.ExportContainer;
        public const int ExportDocuments = SpActionKey.ExportDocuments;
        /// <summary>
        /// The recycle-bin actions map to three separate keys: showing, restoring and deleting
        /// items.
        /// </summary>
        public const int FetchRecycleBin = SpActionKey.ShowRecycleBin;
        public const int RestoreRecycledItems = SpActionKey.RestoreRecycledItems;
        public const int DeleteRecycledItems = SpActionKey.DeleteRecycledItems;
        /// <summary>Runs a saved search plan on a container (handled by its view model as 74).</summary>
        public const int Search = 74;
    }
}
