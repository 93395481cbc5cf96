using System.Windows;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
    internal partial class SelectView : XDialog, IView<SelectViewModel>
    {
        public SelectView(SelectViewModel vm)
        {
            // The DataContext is set after InitializeComponent, so bindings resolve against the
            // view model once it is assigned.
            InitializeComponent();

            DataContext = vm;
            // The style is looked up by resource key. If it is missing or is not a Style, the cast
            // yields null.
            base.Style = FindResource("XWindowStyle") as Style;
            // SubscribeCore is called last, after the DataContext and style are in place.
            SubscribeCore();
        }

        public SelectViewModel ViewModel
        {
            get { return DataContext as SelectViewModel; }
        }
        
        private void uxRoot_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
#if DEBUG
                var focused = FocusManager.GetFocusedElement(this) as FrameworkElement;
                if (focused != null)
                {
                    MessageBox.Show(focused.Name);
                }
#endif
            }
        }

    }
}
