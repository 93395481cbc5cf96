/*
 * Dialog that asks for a line number. The constructor sets LineNumber to -1 and binds
 * AcceptLineNumberCommand to the handler. The handler parses the text box and closes the window
 * only on a valid integer; otherwise it beeps and stays open. A caller reading LineNumber after
 * the window closes sees -1 unless a number was accepted.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.MD
{
    /// <summary>
    /// Interaction logic for GotoLineView.xaml
    /// </summary>
    public partial class GotoLineView : Window
    {
        /// <summary>
        /// Shared by all instances; each window binds it in its constructor to
        /// ExecuteAcceptLineNumber.
        /// </summary>
        public static RoutedCommand AcceptLineNumberCommand = new RoutedUICommand();

        public GotoLineView()
        {
            InitializeComponent();
            SourceInitialized += GotoLineView_SourceInitialized;
            // -1 means no line was accepted, and it stays -1 if the window closes any other way.
            LineNumber = -1;

            uxLine.Focus();

            this.CommandBindings.Add(new CommandBinding(AcceptLineNumberCommand, ExecuteAcceptLineNumber));
        }

        private void GotoLineView_SourceInitialized(object sender, EventArgs e)
        {
            this.HideMinMaxButtons();
        }

        public int LineNumber { get; private set; }

        private void ExecuteAcceptLineNumber(object sender, ExecutedRoutedEventArgs e)
        {
            int lineNumber;
            // Any integer passes, including zero and negatives, because no range is checked here.
            if (int.TryParse(uxLine.Text, out lineNumber))
            {
                LineNumber = lineNumber;
                this.Close();
                return;
            }
            Notify.Beep();
        }

        private void ExecuteClose(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            this.Close();
        }
    }
}
