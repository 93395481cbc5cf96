using System.Windows.Controls;

namespace DalveRo.MD {

    /// <summary>
    /// Represents a source view.
    /// </summary>
    internal interface ISource
    {
        /// <summary>
        /// Gets the source text.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the parsed document.
        /// </summary>
        MarkdigDoc Document { get; }

        /// <summary>
        /// Locates the view position in the given document.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        ViewPosition Locate(MarkdigDoc doc);

        /// <summary>
        /// Saves the given data.
        /// </summary>
        /// <param name="data"></param>
        void Save(object data);

        /// <summary>
        /// Reloads from the given data.
        /// </summary>
        /// <param name="data"></param>
        void Reload(object data);

        /// <summary>
        /// Sets up the export items in the given menu.
        /// </summary>
        /// <param name="menu"></param>
        void SetupExport(ContextMenu menu);
    }
}
