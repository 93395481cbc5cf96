/*
 * Holds the string constants for action names and API msg values. ActionKey lists the action keys,
 * with a group of site and work set actions at the end. ApiKey holds the values that ApiCheckin
 * and ApiLoginDone put in their msg field.
 */
namespace DalveRo.SPO.Domain
{
    /// <summary>
    /// These are const, so each value is compiled into every referencing assembly, and changing one
    /// means rebuilding those assemblies or they keep the old string.
    /// </summary>
    public static class ActionKey
    {
        public const string NoAction = "NoAction";
        public const string StopWork = "StopWork";
        public const string Create = "Create";
        public const string CreateDocument = "CreateDocument";
        public const string CreateFolder = "CreateFolder";
        public const string Edit = "Edit";
        public const string View = "View";
        public const string Import = "Import";
        public const string Export = "Export";
        public const string Checkout = "Checkout";
        public const string Checkin = "Checkin";
        public const string Revert = "Revert";
        public const string Publish = "Publish";
        public const string Retract = "Retract";
        public const string Clipboard = "Clipboard";
        public const string AddToClipboard = "AddToClipboard";
        public const string CopyHere = "CopyHere";
        public const string MoveHere = "MoveHere";
        public const string ViewClipboard = "ViewClipboard";
        public const string Refresh = "Refresh";
        public const string CopyData = "CopyData";
        public const string CopyId = "CopyId";
        public const string CopyPath = "CopyPath";
        public const string CopyUrl = "CopyUrl";
        public const string Collapse = "Collapse";
        public const string Rename = "Rename";
        public const string Recycle = "Recycle";
        public const string Delete = "Delete";
        public const string DeleteEntry = "DeleteEntry";
        public const string Properties = "Properties";
        public const string StartSearch = "StartSearch";
        /// <summary>
        /// The value "RunSearchPlan" differs from the member name, so code matching on the string
        /// must use the constant, not nameof(RunQueryPlan).
        /// </summary>
        public const string RunQueryPlan = "RunSearchPlan";
        public const string ViewMyFiles = "ViewMyFiles";
        public const string ManageSchemes = "ManageSchemes";
        public const string ViewRecycleBin = "ViewRecycleBin";
        public const string RestoreRecycledItems = "RestoreRecycledItems";
        public const string DeleteRecycledItems = "DeleteRecycledItems";
        public const string EmptyRecycleBin = "EmptyRecycleBin";

        // site actions
        public const string RequestNewWorkSet = "RequestNewWorkSet";
        /// <summary>
        /// Site actions mostly come in pairs, a Request form and a plain form such as
        /// RequestNewWorkSet and NewWorkSet; OpenRecentWorkSet has no Request form.
        /// </summary>
        public const string NewWorkSet = "NewWorkSet";
        public const string RequestOpenWorkSet = "RequestOpenWorkSet";
        public const string OpenWorkSet = "OpenWorkSet";
        public const string OpenRecentWorkSet = "OpenRecentWorkSet";
        public const string RequestSaveWorkSetAs = "RequestSaveWorkSetAs";
        public const string SaveWorkSetAs = "SaveWorkSetAs";
    }

    public static class ApiKey
    {
        /// <summary>
        /// Lowercase snake-case values, the same style as the JSON property names on the payload
        /// classes.
        /// </summary>
        public const string LoginDone = "login_done";
        public const string Checkin = "checkin";
    }
}
