/*
 * Code-behind for a page with a name text box. The box takes focus each time it becomes visible,
 * and typed text containing any Windows filename-invalid character is rejected before it reaches
 * the box. Handlers are attached in the constructor and detached when the control unloads.
 */
namespace DalveRo.SPO.App.View.Create {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Kit.Wpf.Extensions;

    internal partial class CreateFilePage : UserControl {

        public CreateFilePage() {
            InitializeComponent();
            txtName.IsVisibleChanged += _txtName_IsVisibleChanged;
            txtName.PreviewTextInput += _txtName_PreviewTextInput;
            Unloaded += _Unloaded;
        }

        private void _txtName_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (txtName.IsVisible) {
                txtName.BeginFocus();
            }
        }
    
        private void _txtName_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            string invalid = "<>?:\"/\\*|";
            string text = e.Text;

            for (var i = 0; i < text.Length; ++i) {
                char ch = text[i];

                if (invalid.IndexOf(ch) >= 0) {
                    // Marking the event handled drops the whole composition, so a composition such
                    // as "a:b" is rejected entirely, not just the colon.
                    e.Handled = true;
                }
            }
        }

        private void _Unloaded(object sender, RoutedEventArgs e) {
            Unloaded -= _Unloaded;
            txtName.IsVisibleChanged -= _txtName_IsVisibleChanged;
            txtName.PreviewTextInput -= _txtName_PreviewTextInput;
        }
    }
}
