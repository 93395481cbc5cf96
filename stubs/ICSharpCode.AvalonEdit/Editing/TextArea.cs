// Stands in for AvalonEdit's TextArea: the editing surface of the TextEditor. It holds the caret
// and the selection, takes typing, caret keys, mouse selection and the clipboard/undo commands,
// and scrolls its TextView inside the editor's ScrollViewer.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// Unlike AvalonEdit, where the TextView implements IScrollInfo and the TextArea is built from
    /// a template, this TextArea is itself the IScrollInfo and draws its single TextView child
    /// directly.
    /// </summary>
    public class TextArea : Control, IScrollInfo
    {
        private TextDocument fDocument;
        private Selection fSelection;
        private Size fViewport;
        private Size fExtent;
        private Vector fOffset;
        private bool fMouseSelecting;

        public TextArea()
        {
            TextView = new TextView { Owner = this };
            AddVisualChild(TextView);
            Caret = new Caret(this);
            Focusable = true;
            FocusVisualStyle = null;
            Cursor = Cursors.IBeam;
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, (s, e) => Document?.UndoStack.Undo(),
                (s, e) => e.CanExecute = !IsReadOnly && Document?.UndoStack.CanUndo == true));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, (s, e) => Document?.UndoStack.Redo(),
                (s, e) => e.CanExecute = !IsReadOnly && Document?.UndoStack.CanRedo == true));
            // Copy and Cut cannot run on an empty selection here. AvalonEdit, with its default
            // options, copies or cuts the caret's whole line instead.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, (s, e) => Copy(),
                (s, e) => e.CanExecute = !Selection.IsEmpty));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, (s, e) => { if (Copy()) ReplaceSelection(string.Empty, false); },
                (s, e) => e.CanExecute = !IsReadOnly && !Selection.IsEmpty));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, (s, e) => Paste(),
                (s, e) => e.CanExecute = !IsReadOnly && Clipboard.ContainsText()));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, (s, e) => Select(0, Document?.TextLength ?? 0)));
            CommandBindings.Add(new CommandBinding(EditingCommands.Delete, (s, e) => DeleteForward(),
                (s, e) => e.CanExecute = !IsReadOnly));
        }

        public TextView TextView { get; }
        public Caret Caret { get; }
        public bool IsReadOnly { get; set; }

        public TextDocument Document
        {
            get { return fDocument; }
            set
            {
                if (fDocument != null) fDocument.Changed -= _OnDocumentChanged;
                fDocument = value;
                if (fDocument != null) fDocument.Changed += _OnDocumentChanged;
                TextView.Document = value;
                fSelection = null;
                Caret.Reset();
                InvalidateMeasure();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Selection Selection
        {
            get { return fSelection ?? (fSelection = new Selection(fDocument, Caret.Offset, Caret.Offset)); }
            internal set
            {
                fSelection = value;
                TextView.InvalidateVisual();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectionChanged;

        /// <summary>Selects from start to start + length and puts the caret at the end.</summary>
        internal void Select(int start, int length)
        {
            int textLength = Document?.TextLength ?? 0;
            start = Math.Max(0, Math.Min(textLength, start));
            int end = Math.Max(0, Math.Min(textLength, start + length));
            Caret.Offset = end;
            Selection = new Selection(fDocument, start, end);
        }

        /// <summary>Replaces the selection (or inserts at the caret); the caret goes after the new text.</summary>
        internal void ReplaceSelection(string text, bool selectInserted)
        {
            if (fDocument == null) return;
            var sel = Selection;
            int start = sel.IsEmpty ? Caret.Offset : Math.Min(sel.AnchorOffset, sel.ActiveOffset);
            fDocument.Replace(start, sel.Length, text ?? string.Empty);
            int end = start + (text ?? string.Empty).Length;
            Caret.Offset = end;
            Selection = new Selection(fDocument, selectInserted ? start : end, end);
            MakeOffsetVisible(end);
        }

        internal bool Copy()
        {
            if (Selection.IsEmpty) return false;
            Clipboard.SetText(Selection.GetText());
            return true;
        }

        internal void Paste()
        {
            if (!Clipboard.ContainsText()) return;
            ReplaceSelection(Clipboard.GetText(), false);
        }

        internal void DeleteForward()
        {
            if (fDocument == null) return;
            if (!Selection.IsEmpty)
            {
                ReplaceSelection(string.Empty, false);
                return;
            }
            int offset = Caret.Offset;
            if (offset >= fDocument.TextLength) return;
            fDocument.Remove(offset, _CharLength(offset, forward: true));
        }

        internal void MakeOffsetVisible(int offset)
        {
            if (fDocument == null) return;
            var location = fDocument.GetLocation(Math.Max(0, Math.Min(fDocument.TextLength, offset)));
            var top = TextView.GetVisualPosition(new TextViewPosition(location), VisualYPosition.LineTop);
            double height = TextView.DefaultLineHeight;
            if (top.Y < fOffset.Y) SetVerticalOffset(top.Y);
            else if (top.Y + height > fOffset.Y + fViewport.Height) SetVerticalOffset(top.Y + height - fViewport.Height);
            if (top.X < fOffset.X) SetHorizontalOffset(top.X - TextView.TextLeft);
            else if (top.X > fOffset.X + fViewport.Width) SetHorizontalOffset(top.X - fViewport.Width + 20);
        }

        // Layout //

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => TextView;

        protected override Size MeasureOverride(Size constraint)
        {
            fExtent = TextView.DocumentSize;
            fViewport = new Size(double.IsInfinity(constraint.Width) ? fExtent.Width : constraint.Width,
                double.IsInfinity(constraint.Height) ? fExtent.Height : constraint.Height);
            TextView.Measure(fViewport);
            ScrollOwner?.InvalidateScrollInfo();
            return fViewport;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            fViewport = arrangeBounds;
            TextView.Arrange(new Rect(arrangeBounds));
            SetVerticalOffset(fOffset.Y);
            SetHorizontalOffset(fOffset.X);
            ScrollOwner?.InvalidateScrollInfo();
            return arrangeBounds;
        }

        // Input //

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            TextView.InvalidateVisual();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            TextView.InvalidateVisual();
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (e.Handled || IsReadOnly || string.IsNullOrEmpty(e.Text) || char.IsControl(e.Text[0])) return;
            ReplaceSelection(e.Text, false);
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || fDocument == null) return;
            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            int caret = Caret.Offset;
            var line = fDocument.GetLineByOffset(caret);
            int lines = (int)Math.Max(1, fViewport.Height / TextView.DefaultLineHeight);
            switch (e.Key)
            {
                case Key.Left:
                    _MoveCaret(ctrl ? _Word(caret, LogicalDirection.Backward) : caret - _CharLength(caret, forward: false), shift);
                    break;
                case Key.Right:
                    _MoveCaret(ctrl ? _Word(caret, LogicalDirection.Forward) : caret + _CharLength(caret, forward: true), shift);
                    break;
                case Key.Up:
                    _MoveCaret(_LineOffset(line.LineNumber - 1), shift);
                    break;
                case Key.Down:
                    _MoveCaret(_LineOffset(line.LineNumber + 1), shift);
                    break;
                case Key.PageUp:
                    _MoveCaret(_LineOffset(line.LineNumber - lines), shift);
                    break;
                case Key.PageDown:
                    _MoveCaret(_LineOffset(line.LineNumber + lines), shift);
                    break;
                case Key.Home:
                    _MoveCaret(ctrl ? 0 : line.Offset, shift);
                    break;
                case Key.End:
                    _MoveCaret(ctrl ? fDocument.TextLength : line.EndOffset, shift);
                    break;
                case Key.Back:
                    // Ctrl is not read for Backspace, so Ctrl+Backspace removes one character.
                    // AvalonEdit binds that key to deleting the previous word.
                    if (IsReadOnly) return;
                    if (!Selection.IsEmpty) ReplaceSelection(string.Empty, false);
                    else if (caret > 0) fDocument.Remove(caret - _CharLength(caret, forward: false), _CharLength(caret, forward: false));
                    break;
                case Key.Enter:
                    if (IsReadOnly) return;
                    // Enter inserts Environment.NewLine with no indentation. AvalonEdit takes the
                    // line ending from the document, and its default indentation strategy copies
                    // the previous line's indentation.
                    ReplaceSelection(Environment.NewLine, false);
                    break;
                case Key.Tab:
                    if (IsReadOnly || ctrl) return;
                    // Tab and Shift+Tab both replace the selection with one tab character.
                    // AvalonEdit indents or unindents every line of a selection that spans several
                    // lines.
                    ReplaceSelection("\t", false);
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            int offset = _OffsetAt(e.GetPosition(TextView));
            if (e.ClickCount == 2)
            {
                int begin = _Word(offset + 1, LogicalDirection.Backward);
                int end = _Word(offset, LogicalDirection.Forward);
                Select(Math.Max(0, begin), Math.Max(0, end - begin));
            }
            else
            {
                _MoveCaret(offset, (Keyboard.Modifiers & ModifierKeys.Shift) != 0);
                fMouseSelecting = CaptureMouse();
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (fMouseSelecting && e.LeftButton == MouseButtonState.Pressed)
                _MoveCaret(_OffsetAt(e.GetPosition(TextView)), extend: true);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (fMouseSelecting) ReleaseMouseCapture();
            fMouseSelecting = false;
        }

        private int _OffsetAt(Point viewPoint)
        {
            var position = TextView.GetPosition(viewPoint + TextView.ScrollOffset);
            return position.HasValue ? fDocument.GetOffset(position.Value.Location) : fDocument.TextLength;
        }

        private void _MoveCaret(int offset, bool extend)
        {
            offset = Math.Max(0, Math.Min(fDocument.TextLength, offset));
            int anchor = extend ? (Selection.IsEmpty ? Caret.Offset : Selection.AnchorOffset) : offset;
            Caret.Offset = offset;
            Selection = new Selection(fDocument, anchor, offset);
            MakeOffsetVisible(offset);
        }

        private int _LineOffset(int number)
        {
            number = Math.Max(1, Math.Min(fDocument.LineCount, number));
            // Vertical moves reuse the caret's present character column. AvalonEdit's caret
            // instead remembers a desired x position across Up, Down and page moves.
            return fDocument.GetOffset(number, Caret.Column);
        }

        private int _Word(int offset, LogicalDirection direction)
        {
            int result = TextUtilities.GetNextCaretPosition(fDocument, offset, direction, CaretPositioningMode.WordBorder);
            return result < 0 ? offset : result;
        }

        /// <summary>"\r\n" counts as one character for caret moves and deletion.</summary>
        private int _CharLength(int offset, bool forward)
        {
            if (forward)
                return offset + 1 < fDocument.TextLength && fDocument.GetCharAt(offset) == '\r'
                       && fDocument.GetCharAt(offset + 1) == '\n' ? 2 : 1;
            return offset >= 2 && fDocument.GetCharAt(offset - 1) == '\n' && fDocument.GetCharAt(offset - 2) == '\r' ? 2 : 1;
        }

        private void _OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            Caret.OnDocumentChanged(e);
            if (fSelection != null && !fSelection.IsEmpty)
            {
                bool forward = fSelection.AnchorOffset <= fSelection.ActiveOffset;
                int start = e.GetNewOffset(Math.Min(fSelection.AnchorOffset, fSelection.ActiveOffset), true);
                int end = Math.Max(start, e.GetNewOffset(Math.Max(fSelection.AnchorOffset, fSelection.ActiveOffset), false));
                fSelection = forward ? new Selection(fDocument, start, end) : new Selection(fDocument, end, start);
            }
            else
            {
                fSelection = null;
            }
            InvalidateMeasure();
        }

        // IScrollInfo //

        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public double ExtentWidth => fExtent.Width;
        public double ExtentHeight => fExtent.Height;
        public double ViewportWidth => fViewport.Width;
        public double ViewportHeight => fViewport.Height;
        public double HorizontalOffset => fOffset.X;
        public double VerticalOffset => fOffset.Y;
        public ScrollViewer ScrollOwner { get; set; }

        public void LineUp() => SetVerticalOffset(fOffset.Y - TextView.DefaultLineHeight);
        public void LineDown() => SetVerticalOffset(fOffset.Y + TextView.DefaultLineHeight);
        public void LineLeft() => SetHorizontalOffset(fOffset.X - 16);
        public void LineRight() => SetHorizontalOffset(fOffset.X + 16);
        public void PageUp() => SetVerticalOffset(fOffset.Y - fViewport.Height);
        public void PageDown() => SetVerticalOffset(fOffset.Y + fViewport.Height);
        public void PageLeft() => SetHorizontalOffset(fOffset.X - fViewport.Width);
        public void PageRight() => SetHorizontalOffset(fOffset.X + fViewport.Width);
        /// <summary>
        /// The wheel always scrolls a fixed three lines here. AvalonEdit scrolls by the system's
        /// wheel setting, SystemParameters.WheelScrollLines.
        /// </summary>
        public void MouseWheelUp() => SetVerticalOffset(fOffset.Y - 3 * TextView.DefaultLineHeight);
        public void MouseWheelDown() => SetVerticalOffset(fOffset.Y + 3 * TextView.DefaultLineHeight);
        public void MouseWheelLeft() => LineLeft();
        public void MouseWheelRight() => LineRight();

        public void SetHorizontalOffset(double offset) =>
            _ScrollTo(new Vector(Math.Max(0, Math.Min(offset, fExtent.Width - fViewport.Width)), fOffset.Y));

        public void SetVerticalOffset(double offset) =>
            _ScrollTo(new Vector(fOffset.X, Math.Max(0, Math.Min(offset, fExtent.Height - fViewport.Height))));

        /// <summary>
        /// In this stub this returns the rectangle unchanged and does not scroll. AvalonEdit's
        /// MakeVisible scrolls so that the rectangle comes into view.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle) => rectangle;

        private void _ScrollTo(Vector offset)
        {
            if (offset == fOffset) return;
            fOffset = offset;
            TextView.ScrollOffset = offset;
            TextView.Redraw();
            ScrollOwner?.InvalidateScrollInfo();
        }
    }
}
