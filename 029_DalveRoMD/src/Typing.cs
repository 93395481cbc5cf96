using System;
using System.Windows.Input;
using ICSharpCode.AvalonEdit;

namespace DalveRo.MD
{
    /// <summary>
    /// A burst of typing: keys typed one after another undo as one step, until End is called
    /// (on idle, focus loss, a mouse click or a key that is not typing).
    /// </summary>
    internal sealed class Typing : IDisposable
    {
        private TextEditor fEditor;
        private bool fActive;

        public Typing(TextEditor editor)
        {
            fEditor = editor;
        }

        /// <summary>Keys that enter or delete text without Ctrl or Alt.</summary>
        public bool IsTyping(KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) != 0) return false;
            var key = e.Key;
            return (key >= Key.A && key <= Key.Z) || (key >= Key.D0 && key <= Key.D9)
                   || (key >= Key.NumPad0 && key <= Key.Divide) || (key >= Key.Oem1 && key <= Key.Oem102)
                   || key == Key.Space || key == Key.Back || key == Key.Delete;
        }

        public void Start()
        {
            if (fActive || fEditor == null) return;
            fEditor.Document.UndoStack.StartUndoGroup();
            fActive = true;
        }

        public void End()
        {
            if (!fActive) return;
            fActive = false;
            fEditor.Document.UndoStack.EndUndoGroup();
        }

        public void Dispose()
        {
            End();
            fEditor = null;
        }
    }
}
