/*
 * Defines string constants that serve as message names, each valued the same as its constant name.
 */
using System.Windows;

namespace DalveRo.MD
{
    /// <summary>
    /// Has no instance members, and its const values are compiled into referencing code as
    /// literals.
    /// </summary>
    internal sealed class Message
    {
        public const string UpdateDocPath = "UpdateDocPath";
        public const string UpdateContent = "UpdateContent";
        public const string ScrollContent = "ScrollContent";
        public const string OpenFile = "OpenFile";
        public const string ShowSearch = "ShowSearch";
        public const string RouteCommand = "RouteCommand";
        public const string UpdateUserData = "UpdateUserData";
        public const string ReloadUserData = "ReloadUserData";
        public const string TogglePreview = "TogglePreview";
        public const string StartOpGroup = "StartOpGroup";
        public const string EndOpGroup = "EndOpGroup";
        public const string Fetch = "Fetch";
    }
}
