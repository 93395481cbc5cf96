using System;
using ICSharpCode.AvalonEdit;

namespace DalveRo.MD
{
    /// <summary>
    /// Groups the edits made while it is open into one undo step.
    /// </summary>
    internal sealed class BatchScope : IDisposable
    {
        private TextEditor fEditor;

        public BatchScope(TextEditor editor)
        {
            fEditor = editor;
            fEditor.BeginChange();
        }

        public void Dispose()
        {
            fEditor?.EndChange();
            fEditor = null;
        }
    }
}
