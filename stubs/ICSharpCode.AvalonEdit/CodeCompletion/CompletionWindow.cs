// Stands in for AvalonEdit's CompletionWindow and CompletionList: a plain borderless window
// under the caret with a list of entries. Enter or a double click completes the chosen entry and
// closes the window; Escape or leaving the window closes it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public class CompletionWindow : Window
    {
        private bool fClosing;

        public CompletionWindow(TextArea textArea)
        {
            TextArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
            // StartOffset and EndOffset stay as set here, while AvalonEdit's completion window
            // moves EndOffset as text is typed at the caret and closes when the caret leaves that
            // range; this stub follows no edits of the document.
            StartOffset = EndOffset = textArea.Caret.Offset;
            CompletionList = new CompletionList();
            CompletionList.InsertionRequested += _OnInsertionRequested;
            Content = CompletionList;
            SizeToContent = SizeToContent.WidthAndHeight;
            MaxHeight = 300;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            Owner = GetWindow(textArea);
            _PlaceAtCaret();
        }

        public TextArea TextArea { get; }
        public CompletionList CompletionList { get; }
        /// <summary>The range an entry's Complete receives.</summary>
        public int StartOffset { get; set; }
        public int EndOffset { get; set; }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // This stub moves keyboard focus into the list, whereas in AvalonEdit keystrokes stay
            // with the editor and select or filter the entries.
            CompletionList.FocusList();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            if (!fClosing) Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            fClosing = true;
            base.OnClosing(e);
        }

        private void _OnInsertionRequested(object sender, EventArgs e)
        {
            var item = CompletionList.SelectedItem;
            if (!fClosing) Close();
            // The entry gets a plain TextSegment fixed at this moment, where AvalonEdit passes an
            // anchor segment that follows the document's edits.
            item?.Complete(TextArea, new TextSegment { StartOffset = StartOffset, EndOffset = EndOffset }, e);
        }

        private void _PlaceAtCaret()
        {
            var view = TextArea.TextView;
            if (PresentationSource.FromVisual(view) == null) return;
            var point = view.GetVisualPosition(TextArea.Caret.Position, VisualYPosition.LineBottom) - view.ScrollOffset;
            var screen = view.PointToScreen(point);
            var fromDevice = PresentationSource.FromVisual(view).CompositionTarget.TransformFromDevice;
            var topLeft = fromDevice.Transform(screen);
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = topLeft.X;
            Top = topLeft.Y;
        }
    }

    public class CompletionList : Control
    {
        private readonly ListBox fListBox;

        public CompletionList()
        {
            var data = new ObservableCollection<ICompletionData>();
            CompletionData = data;
            var template = new DataTemplate();
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(ICompletionData.Content)));
            template.VisualTree = presenter;
            fListBox = new ListBox { ItemsSource = data, ItemTemplate = template };
            fListBox.SetBinding(HorizontalContentAlignmentProperty, new Binding(nameof(HorizontalContentAlignment)) { Source = this });
            fListBox.MouseDoubleClick += (s, e) => InsertionRequested?.Invoke(this, e);
            fListBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key != Key.Enter && e.Key != Key.Tab) return;
                e.Handled = true;
                InsertionRequested?.Invoke(this, e);
            };
            AddVisualChild(fListBox);
            AddLogicalChild(fListBox);
        }

        public IList<ICompletionData> CompletionData { get; }

        public ICompletionData SelectedItem
        {
            get { return fListBox.SelectedItem as ICompletionData; }
            set
            {
                fListBox.SelectedItem = value;
                if (value != null) fListBox.ScrollIntoView(value);
            }
        }

        public event EventHandler InsertionRequested;

        internal void FocusList()
        {
            var index = Math.Max(0, fListBox.SelectedIndex);
            if (fListBox.ItemContainerGenerator.ContainerFromIndex(index) is ListBoxItem item) item.Focus();
            else fListBox.Focus();
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => fListBox;

        protected override System.Collections.IEnumerator LogicalChildren => new[] { fListBox }.GetEnumerator();
    }
}
