/*
 * Code-behind for a quick-find popup: opening it clears and focuses the search box. Return,
 * Escape, closing the popup or losing focus all run _Hide, which unchecks uxTrigger.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.SP.Display.Search {
  internal partial class QuickFindView : UserControl {
    public QuickFindView() {
      InitializeComponent();
    }

    private void OnSearchPopupOpened(object sender, System.EventArgs e) {
      uxSearch.Clear();
      uxSearch.Focus();
    }

    private void OnSearchPopupPreviewKeyDown(object sender, KeyEventArgs e) {
      switch (e.Key) {
        case Key.Return:
          _Hide();
          break;
        case Key.Escape:
          _Hide();
          // Only Escape is marked handled; Return is left unhandled so the key still travels on to
          // other handlers after hiding.
          e.Handled = true;
          break;
      }
    }

    private void OnSearchPopupClosed(object sender, System.EventArgs e) {
      _Hide();
    }

    private void OnLostFocus(object sender, RoutedEventArgs e) {
      _Hide();
    }

    private void _Hide() {
      uxTrigger.IsChecked = false;
    }
  } // class - QuickFindView
} // namespace - DalveRo.SP.Display.Search
