using DalveRo.SP.Common.Command;

namespace DalveRo.SP.Module.Operation
{
    /// <summary>
    /// The resource actions the editor asks for through the connector, on the numbers the
    /// connector sends and the site operator routes. The three that need no input from the user
    /// (check out, read-only fetch, undo check out) run at once; check-in and the properties ask
    /// first.
    /// </summary>
    internal static class OperationActionKey
    {
        public const int AdHocCheckout = SpActionKey.CheckoutContent;
        public const int DefaultCheckout = SpActionKey.FetchContent;
        public const int ArchiveCheckout = SpActionKey.CancelCheckoutDocument;
        public const int AdHocCheckin = SpActionKey.CheckinDocument;
        public const int UpdateMeta = SpActionKey.ShowNodeProperties;
        public const int AddOnsUpdate = SpActionKey.EditNodeProperties;
    }
}
