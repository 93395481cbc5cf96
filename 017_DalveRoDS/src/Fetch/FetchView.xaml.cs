/*
 * Fetch dialog window: binds the FetchViewModel, applies XWindowStyle and calls SubscribeCore,
 * then starts the fetch on the first Loaded.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Fetch
{
    /// <summary>
    /// Interaction logic for FetchView.xaml
    /// </summary>
    internal partial class FetchView : XDialog, IView<FetchViewModel>
    {
        public FetchView(FetchViewModel vm)
        {
            InitializeComponent();

            this.DataContext = vm;
            this.Style = this.FindResource("XWindowStyle") as Style;
            this.Loaded += FetchView_Loaded;

            this.SubscribeCore();
        }

        public FetchViewModel ViewModel => this.DataContext as FetchViewModel;

        void FetchView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooked first so a repeated Loaded never starts a second fetch; StartFetch runs the
            // action the saga supplied.
            this.Loaded -= FetchView_Loaded;
            ViewModel.StartFetch();
        }
    }
}
