/*
 * Button control with a bindable IsAscending dependency property that defaults to true and flips
 * on each click.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SP.Search.Control
{
    internal partial class SortDirectionButton : UserControl
    {
        #region [ Fields ]

        public static readonly DependencyProperty IsAscendingProperty;

        #endregion

        #region [ Constructors ]

        static SortDirectionButton()
        {
            IsAscendingProperty = DependencyProperty.Register("IsAscending", typeof(bool), typeof(SortDirectionButton), new PropertyMetadata(true));
        }

        public SortDirectionButton()
        {
            InitializeComponent();
        }

        #endregion

        #region [ Properties ]

        public bool IsAscending
        {
            get { return (bool) GetValue(IsAscendingProperty); }
            set { SetValue(IsAscendingProperty, value); }
        }

        #endregion

        #region [ Methods ]

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // This sets a local value; a default one-way binding would be replaced, so bindings
            // that must see the change need TwoWay mode.
            IsAscending = !IsAscending;
        }

        #endregion
    }
}
