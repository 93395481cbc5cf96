// Stands in for AvalonEdit's UndoStack: records the document's changes so they can be undone and
// redone; changes made inside an update group (BeginUpdate/EndUpdate) undo as one step.
using System;
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class UndoStack
    {
        private readonly TextDocument fDocument;
        private readonly List<List<DocumentChangeEventArgs>> fUndo = new List<List<DocumentChangeEventArgs>>();
        private readonly List<List<DocumentChangeEventArgs>> fRedo = new List<List<DocumentChangeEventArgs>>();
        private List<DocumentChangeEventArgs> fOpenGroup;
        private int fGroupDepth;
        private bool fApplying;
        private int fOriginal;

        internal UndoStack(TextDocument document)
        {
            fDocument = document;
        }

        /// <summary>
        /// These give no PropertyChanged notice in this stub, unlike AvalonEdit's UndoStack, which
        /// notifies bindings when CanUndo or CanRedo change.
        /// </summary>
        public bool CanUndo => fUndo.Count > 0;
        public bool CanRedo => fRedo.Count > 0;

        /// <summary>True while the text is at the state last marked as the file's.</summary>
        public bool IsOriginalFile => fUndo.Count == fOriginal;

        public void MarkAsOriginalFile() => fOriginal = fUndo.Count;

        public void StartUndoGroup()
        {
            if (fGroupDepth++ == 0) fOpenGroup = null;
        }

        public void EndUndoGroup()
        {
            if (fGroupDepth == 0) throw new InvalidOperationException("EndUndoGroup without StartUndoGroup");
            if (--fGroupDepth == 0) fOpenGroup = null;
        }

        public void Undo()
        {
            // Undo and Redo go ahead here even while an undo group is open, where AvalonEdit's
            // UndoStack throws InvalidOperationException.
            if (!CanUndo) return;
            var group = fUndo[fUndo.Count - 1];
            fUndo.RemoveAt(fUndo.Count - 1);
            fOpenGroup = null;
            _Apply(group, undo: true);
            fRedo.Add(group);
        }

        public void Redo()
        {
            if (!CanRedo) return;
            var group = fRedo[fRedo.Count - 1];
            fRedo.RemoveAt(fRedo.Count - 1);
            fOpenGroup = null;
            _Apply(group, undo: false);
            fUndo.Add(group);
        }

        public void ClearAll()
        {
            fUndo.Clear();
            fRedo.Clear();
            fOpenGroup = null;
            fOriginal = 0;
        }

        internal void Push(DocumentChangeEventArgs change)
        {
            if (fApplying) return;
            if (fRedo.Count > 0)
            {
                // A new change drops the redo branch; a file state that lay on it is gone.
                if (fOriginal > fUndo.Count) fOriginal = -1;
                fRedo.Clear();
            }
            if (fGroupDepth > 0 && fOpenGroup != null)
            {
                fOpenGroup.Add(change);
                return;
            }
            var group = new List<DocumentChangeEventArgs> { change };
            fUndo.Add(group);
            if (fGroupDepth > 0) fOpenGroup = group;
        }

        private void _Apply(List<DocumentChangeEventArgs> group, bool undo)
        {
            fApplying = true;
            fDocument.BeginUpdate();
            try
            {
                if (undo)
                    for (int i = group.Count - 1; i >= 0; i--)
                        fDocument.Replace(group[i].Offset, group[i].InsertionLength, group[i].RemovedText);
                else
                    foreach (var change in group)
                        fDocument.Replace(change.Offset, change.RemovalLength, change.InsertedText);
            }
            finally
            {
                fDocument.EndUpdate();
                fApplying = false;
            }
        }
    }
}
