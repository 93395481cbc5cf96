/*
 * Defines the command names as string constants, so every place that issues or matches a command
 * shares one spelling. Each value is the same text as its member name, except FindPrevious.
 */
namespace DalveRo.MD {

    /// <summary>
    /// Const fields are copied into each use at compile time, and the class is internal, so only
    /// this assembly can refer to them.
    /// </summary>
    internal static class CmdId {

        public const string SetFocus = "SetFocus";
        public const string KillFocus = "KillFocus";

        public const string Close = "Close";
        public const string CloseAll = "CloseAll";
        public const string Save = "Save";
        public const string SaveAll = "SaveAll";
        public const string SaveAs = "SaveAs";
        public const string Print = "Print";

        public const string Undo = "Undo";
        public const string Redo = "Redo";
        public const string Cut = "Cut";
        public const string Copy = "Copy";
        public const string Paste = "Paste";
        public const string Delete = "Delete";

        public const string Bold = "Bold";
        public const string Italic = "Italic";
        public const string Underline = "Underline";
        public const string Strikethrough = "Strikethrough";

        public const string SelectAll = "SelectAll";
        public const string GotoLine = "GotoLine";

        public const string InsertLineBreak = "InsertLineBreak";

        public const string ZoomIn = "ZoomIn";
        public const string ZoomOut = "ZoomOut";

        /// <summary>
        /// These are fixed zoom steps named by percent, one for each ZoomRatio member from Z50 to
        /// Z400.
        /// </summary>
        public const string Zoom50 = "Zoom50";
        public const string Zoom75 = "Zoom75";
        public const string Zoom100 = "Zoom100";
        public const string Zoom125 = "Zoom125";
        public const string Zoom150 = "Zoom150";
        public const string Zoom175 = "Zoom175";
        public const string Zoom200 = "Zoom200";
        public const string Zoom250 = "Zoom250";
        public const string Zoom300 = "Zoom300";
        public const string Zoom400 = "Zoom400";

        public const string Spelling = "Spelling";
        public const string Thesaurus = "Thesaurus";
        public const string FindReplace = "FindReplace";
        public const string FindNext = "FindNext";
        /// <summary>
        /// The value is FindNextReverse, not FindPrevious, so anything that matches on the string
        /// must use that text.
        /// </summary>
        public const string FindPrevious = "FindNextReverse";

        public const string InsertSpecialChar = "InsertSpecialChar";

    }
}
