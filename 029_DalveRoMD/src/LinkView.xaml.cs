/*
 * Code-behind for the link dialog. It hides the min/max buttons once the window handle exists and
 * focuses the text box on first show. Browse is delegated to a LinkViewModel DataContext, after
 * which focus moves to the URI box; OK sets DialogResult to true.
 */
using System;
using System.Windows;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DragEventArgs = System.Windows.DragEventArgs;

namespace DalveRo.MD
{
    /// <summary>
    /// Interaction logic for LinkView.xaml
    /// </summary>
    public partial class LinkView : Window
    {
        public LinkView()
        {
            InitializeComponent();
            SourceInitialized += LinkView_SourceInitialized;
            IsVisibleChanged += LinkView_IsVisibleChanged;
        }

        private void LinkView_SourceInitialized(object sender, EventArgs e)
        {
            this.HideMinMaxButtons();
        }

        private void LinkView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                // Unsubscribing makes the text box get focus only the first time the window
                // becomes visible.
                IsVisibleChanged -= LinkView_IsVisibleChanged;
                uxText.BeginFocus();
            }
        }

        private void uxBrowse_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as LinkViewModel)?.Browse();
            // Reactivates the dialog after the browse callback returns, so the URI box can take
            // focus.
            Activate();
            uxUri.BeginFocus();
        }

        private void uxOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
