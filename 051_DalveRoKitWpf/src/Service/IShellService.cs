using System.Collections.Generic;

namespace DalveRo.Kit.Wpf.Service
{
    /// <summary>
    /// Message boxes, file and folder pickers, and the shell programs.
    /// </summary>
    public interface IShellService
    {
        void Notify(string msg);

        bool YesNoMessageBox(string msg);

        /// <summary>
        /// Null when cancelled; the text, possibly empty, when confirmed.
        /// </summary>
        string InputBox(string prompt, string title);

        void StartExplorer(string path);

        void StartTextViewer(string path);

        /// <summary>
        /// The picked path, or an empty string when cancelled.
        /// </summary>
        string SelectFile(string title, string filter, string dir);

        string SaveFile(string title, string filter, string dir);

        /// <summary>
        /// The picked paths, or null when cancelled.
        /// </summary>
        IEnumerable<string> SelectFiles();

        string SelectFolder();

        IEnumerable<string> SelectFolders();
    }
}
