/*
 * Defines the names of user actions as string constants, each equal to its own identifier, so code
 * can pass and compare action keys without repeating literals. The keys cover creating and
 * importing, the plain, Vdm and remote view variants, checkout state, clipboard move, copy and
 * link, refreshes of folders, documents and Vdm, and busy and drag handling.
 */
namespace DalveRo.DS.Common
{
    public static class ActionKeys
    {
        public const string Create = "Create";
        public const string CreateFolder = "CreateFolder";
        public const string CreateDocument = "CreateDocument";
        public const string Import = "Import";
        public const string Delete = "Delete";
        public const string Edit = "Edit";
        public const string View = "View";
        public const string ViewVdm = "ViewVdm";
        public const string ViewRemote = "ViewRemote";
        public const string ViewVdmRemote = "ViewVdmRemote";
        public const string Checkout = "Checkout";
        public const string Checkin = "Checkin";
        public const string CancelCheckout = "CancelCheckout";
        public const string Properties = "Properties";
        public const string Organize = "Organize";
        public const string AddToClipboard = "AddToClipboard";
        public const string MoveHere = "MoveHere";
        public const string CopyHere = "CopyHere";
        public const string LinkHere = "LinkHere";
        public const string ViewClipboard = "ViewClipboard";
        public const string Export = "Export";
        public const string RefreshFolder = "RefreshFolder";
        public const string RefreshDocument = "RefreshDocument";
        public const string RefreshVdm = "RefreshVdm";
        /// <summary>
        /// The Self variants are separate strings from RefreshFolder and RefreshVdm, so a switch on
        /// these keys has to list each one to handle both.
        /// </summary>
        public const string RefreshFolderSelf = "RefreshFolderSelf";
        public const string RefreshVdmSelf = "RefreshVdmSelf";
        public const string StopBusy = "StopBusy";
        public const string StartDrag = "StartDrag";
    }
}
