using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// A text that turns into a text box in edit mode: Return or leaving the box keeps the edit,
    /// Escape restores the text it had.
    /// </summary>
    public partial class EditableTextBlock : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock),
            new PropertyMetadata(false));

        public EditableTextBlock()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Entering edit mode saves Text for Escape to restore.
        /// </summary>
        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set
            {
                if (value)
                {
                    fOldText = Text;
                }
                SetValue(IsInEditModeProperty, value);
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox box)
            {
                box.Focus();
                box.SelectAll();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsInEditMode = false;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                IsInEditMode = false;
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Edit mode is left before Text is restored, so the LostFocus of the swapped
                // template finds nothing to keep.
                IsInEditMode = false;
                Text = fOldText;
                e.Handled = true;
            }
        }

        private string fOldText;
    }
}
