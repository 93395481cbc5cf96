/*
 * Code-behind for the clipboard window: on its first Loaded event it unsubscribes itself and moves
 * focus to the item list.
 */
using System.Windows;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.SPO.App.View.Clipboard
{
    internal partial class ClipboardWindow
    {
        public ClipboardWindow()
        {
            InitializeComponent();
            Loaded += _Loaded;
        }

        private void _Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= _Loaded;
            uxItems.BeginFocus();
        }
    }
}
